/*
 * Carries one profile's polling-rate value together with the profile, and through it the device,
 * that the value applies to. Device reads and writes Profile.Device, so Profile must stay
 * non-null; the constructor sets a fresh Profile for that. Feature is a fixed tag that is not
 * serialized. Equality and hashing cover the tag, Profile and Value.
 */
using Contract.Common;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Contract.PollingRateLib
{
    /// <summary>
    /// A device's USB polling rate in Hz (e.g. 125, 500, 1000) for one profile; same shape as the
    /// other per-profile feature contracts (e.g. Contract.DPILib.DPI).
    /// </summary>
    [Serializable, DataContract]
    public class PollingRate : IFeature, IEquatable<PollingRate>, ICloneable
    {
        private readonly Feature _feature;

        /// <summary>
        /// Written by data contract serialization but left out of XML, so the XML form holds only
        /// Value.
        /// </summary>
        [XmlIgnore, DataMember(Order = 1)]
        public Profile Profile { get; set; }

        /// <summary>
        /// A ushort, so rates above 65535 cannot be held.
        /// </summary>
        [DataMember(Order = 2), DefaultValue(0)]
        public ushort Value { get; set; }

        public static readonly String _name = "PollingRate";

        public static readonly Guid _id =
            System.Guid.Parse("75E7B211-FD27-4200-9FAD-40B509E61D21");

        public PollingRate()
        {
            _feature = new Feature();
            Feature.Name = _name;
            Feature.Id = _id;
            Profile = new Profile();
            Value = 0;
        }

        object ICloneable.Clone() { return Clone(); }

        public PollingRate Clone() { return this.Copy(); }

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
                int hash = 19;
                // Feature's name and id are the same for every instance, so only Profile and Value
                // make hashes differ.
                hash = 87 * hash + Feature.GetHashCode();
                hash = 87 * hash + Profile.GetHashCode();
                hash = 87 * hash + Value.GetHashCode();
                return hash;
            }
        }

        public override bool Equals(Object obj) { return Equals(obj as PollingRate); }

        public bool Equals(PollingRate other)
        {
            if (other == null)
            {
                return false;
            }
            // This side's Profile must be set; a null Profile on the other side just gives false
            // through Profile.Equals.
            return Feature.Equals(other.Feature) && Profile.Equals(other.Profile) && Value.Equals(other.Value);
        }

        public override string ToString()
        {
            return Feature + Environment.NewLine + Profile + Environment.NewLine + "Value: " + Value;
        }
    }
}
