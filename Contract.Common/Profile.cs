/*
 * Holds a profile's id, name and device, and gives it value equality on those. The Feature tag
 * (fixed name and id) is not serialized and is rebuilt on demand. The copy constructor, and Clone
 * through it, give a new Profile whose Device is a distinct object built by Device's copy
 * constructor.
 */
using System;
using System.Runtime.Serialization;

namespace Contract.Common
{
    /// <summary>
    /// A device's named settings profile; feature contracts hang off a profile to reach their device.
    /// </summary>
    [Serializable, DataContract]
    public class Profile : IFeature, IEquatable<Profile>, ICloneable
    {
        public static readonly string _name = "Profile";
        public static readonly Guid _id = Guid.Parse("6C4F1A3E-2B7D-4E58-9A0C-D1E2F3A4B5C6");

        private Feature _feature;

        [DataMember(Order = 1)]
        public Guid ProfileId { get; set; }

        [DataMember(Order = 2)]
        public string Name { get; set; }

        [DataMember(Order = 3)]
        public Device Device { get; set; }

        public Profile()
        {
            _feature = new Feature { Name = _name, Id = _id };
            ProfileId = Guid.Empty;
            Name = string.Empty;
            Device = new Device();
        }

        /// <summary>
        /// other must not be null; a null other.Device stays null instead of being copied.
        /// </summary>
        public Profile(Profile other)
        {
            _feature = new Feature { Name = _name, Id = _id };
            ProfileId = other.ProfileId;
            Name = other.Name;
            Device = other.Device == null ? null : new Device(other.Device);
        }

        public Feature Feature
        {
            // Rebuilds the tag when _feature is null, as it is after a serializer creates the
            // object without running a constructor.
            get { return _feature ?? (_feature = new Feature { Name = _name, Id = _id }); }
        }

        object ICloneable.Clone() { return Clone(); }

        public Profile Clone() { return new Profile(this); }

        /// <summary>
        /// True when this names a profile (a mapping's ProfileGroup is written only then).
        /// </summary>
        public bool HasValue() { return !ProfileId.Equals(Guid.Empty); }

        /// <summary>
        /// Name is left out, which still gives equal profiles (same id, name and device) equal
        /// hashes; a null Device adds 0.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 19;
                hash = hash * 87 + ProfileId.GetHashCode();
                hash = hash * 87 + (Device == null ? 0 : Device.GetHashCode());
                return hash;
            }
        }

        public override bool Equals(object obj) { return Equals(obj as Profile); }

        public bool Equals(Profile other)
        {
            // The static object.Equals counts two null Devices as equal and one null as unequal
            // before it calls Device.Equals.
            return other != null && ProfileId == other.ProfileId && Name == other.Name && Equals(Device, other.Device);
        }

        public override string ToString()
        {
            return "Profile: " + Name + " Id: " + ProfileId + Environment.NewLine + Device;
        }
    }
}
