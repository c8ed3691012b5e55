/*
 * A serializable settings object pairs a fixed feature name and id with a profile, an on/off state
 * and a scaling value. Equality, hashing and text output all combine these four parts in the same
 * order. Device is read and written through the profile, so Profile must be set before Device is
 * used.
 */
namespace Contract.System.SnipeModeLib
{
    using Contract.Common;
    using global::System;
    using global::System.ComponentModel;
    using global::System.Runtime.Serialization;
    using global::System.Xml.Serialization;

    [Serializable]
    [DataContract]
    public class SnipeMode : IFeature, IEquatable<SnipeMode>, ICloneable
    {
        public static readonly string _name = "SnipeMode";
        public static readonly Guid _id = Guid.Parse("72F7EC0E-0E8F-4CB0-8D09-66B02314B8CE");

        readonly Feature _feature;

        /// <summary>
        /// Left out of XML serialization but kept first in data contract serialization.
        /// </summary>
        [DataMember(Order = 1)]
        [XmlIgnore]
        public Profile Profile { get; set; }
        [DataMember(Order = 2)]
        [DefaultValue(SnipeModeState.Off)]
        public SnipeModeState State { get; set; }
        [DataMember(Order = 3)]
        [DefaultValue(128)]
        public uint Scaling { get; set; }

        public SnipeMode()
        {
            _feature = new Feature();
            // Runs after _feature is assigned, since these writes go through the Feature getter.
            Feature.Name = _name;
            Feature.Id = _id;

            Profile = new Profile();
            State = SnipeModeState.Off;
            Scaling = 128;
        }
        object ICloneable.Clone() { return Clone(); }
        public SnipeMode Clone()
        {
            return this.Copy();
        }

        /// <summary>
        /// Feature and Profile are copied as references, so both objects share them; a null
        /// argument throws.
        /// </summary>
        public SnipeMode(SnipeMode other)
        {
            _feature = other.Feature;

            Profile = other.Profile;
            State = other.State;
            Scaling = other.Scaling;
        }

        [XmlIgnore]
        public Device Device
        {
            get { return Profile.Device; }
            set { Profile.Device = value; }
        }

        public Feature Feature
        {
            get { return _feature; }
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Starts at 19 and, for each part, multiplies by 87 and adds that part's hash. The
                // first step gives 1653 plus the feature hash, and overflow wraps instead of
                // throwing.
                var hashCode = 19;
                hashCode = (hashCode * 87) + Feature.GetHashCode();
                hashCode = (hashCode * 87) + Profile.GetHashCode();
                hashCode = (hashCode * 87) + State.GetHashCode();
                hashCode = (hashCode * 87) + Scaling.GetHashCode();
                return hashCode;
            }
        }

        public override bool Equals(Object obj)
        {
            var other = obj as SnipeMode;
            if (other == null) return false;
            return Equals(other);
        }

        public bool Equals(SnipeMode other)
        {
            // Compares the same four parts the hash uses, so equal objects produce equal hashes.
            return other != null &&
                Feature.Equals(other.Feature) &&
                Profile.Equals(other.Profile) &&
                State.Equals(other.State) &&
                Scaling.Equals(other.Scaling)
                ;
        }

        public override string ToString()
        {
            return Feature + Environment.NewLine +
                Profile + Environment.NewLine +
                "State: " + State + Environment.NewLine +
                "Scaling: " + Scaling;
        }
    }

    public enum SnipeModeState
    {
        [EnumMember]
        Invalid = -1,

        [EnumMember]
        Off = 0,

        [EnumMember]
        On = 1
    }
}
