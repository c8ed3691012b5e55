/*
 * Holds one device's Dolby surround on/off value for a profile, under a fixed feature name and id
 * set in the default constructor. Device reads and writes through Profile, so the profile carries
 * the device. Equality and hashing combine the feature record, the profile and State. Clone makes
 * a deep copy through the binary-serialization Copy extension, while the copy constructor shares
 * the other instance's Feature and Profile objects.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.ComponentModel;

using Contract.Common;

namespace Contract.Audio.DolbySpeakerLib
{
    /// <summary>
    /// A device's Dolby virtual surround setting: State 1 is on, 0 off (the UI's
    /// AudioEnhancementViewModel and AudioDolbySpeakerClient; the service reports changes as
    /// OnDolbyStateChanged).
    /// </summary>
    [Serializable]
    [DataContract]
    public class DolbySpeaker : IFeature, IEquatable<DolbySpeaker>, ICloneable
    {
        private readonly Feature _feature;

        public static readonly String _name = "DolbySpeaker";
        public static readonly Guid _id = Guid.Parse("6B0C1E52-3D4A-4C8E-9F27-5A1D2E7B9C40");

        // Input is a Profile that holds the Device
        [DataMember(Order = 1)]
        [XmlIgnore]
        public Profile Profile { get; set; }
        /// <summary>
        /// With DefaultValue(0), XmlSerializer leaves State out of its output when it is 0; the
        /// data contract serializer still writes it.
        /// </summary>
        [DataMember(Order = 2), DefaultValue(0)]
        public UInt32 State { get; set; }

        public DolbySpeaker()
        {
            _feature = new Feature();
            Feature.Name = _name;
            Feature.Id = _id;

            Profile = new Profile();
            State = 0;
        }

        /// <summary>
        /// Copies references, not objects: this instance and other then share one Feature and one
        /// Profile, so setting other.Device also changes this one's device. other must not be null.
        /// </summary>
        public DolbySpeaker(DolbySpeaker other)
        {
            _feature = other.Feature;
            Profile = other.Profile;
            State = other.State;
        }

        object ICloneable.Clone() { return Clone(); }
        /// <summary>
        /// Goes through binary serialization, so the clone gets its own Feature and Profile;
        /// everything reachable from Profile must be [Serializable].
        /// </summary>
        public DolbySpeaker Clone() { return this.Copy(); }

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
            // unchecked lets the product wrap on overflow. The seed is 19 * 87 = 1653, then
            // Feature, Profile and State are folded in that order by multiplying by 87 and adding
            // each hash.
            return unchecked(((19 * 87 +
                Feature.GetHashCode()) * 87 +
                Profile.GetHashCode()) * 87 +
                State.GetHashCode());
        }

        public override bool Equals(object obj)
        {
            DolbySpeaker other = obj as DolbySpeaker;
            if (other == null) return false;

            return Equals(other);
        }

        public bool Equals(DolbySpeaker other)
        {
            return
                other != null &&
                Feature.Equals(other.Feature) &&
                Profile.Equals(other.Profile) &&
                State.Equals(other.State);
        }

        public override String ToString()
        {
            return
                Feature + Environment.NewLine +
                Profile + Environment.NewLine +
                "State: " + State;
        }
    }
}
