/*
 * Holds a serializable feature record that pairs a fixed feature name and id with a profile, a
 * state and a brightness value. The default constructor builds a new Feature and Profile with zero
 * state and brightness. The copy constructor reuses the other instance's Feature and Profile
 * objects. Equality and hashing combine all four members, and Device reads and writes through
 * Profile.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Contract.Common;

namespace Contract.LedBrightnessWirelessLib
{
    [Serializable]
    [DataContract]
    public class LedBrightnessWireless : IFeature,
        IEquatable<LedBrightnessWireless>, ICloneable
    {
        public static readonly string _name = "LedBrightnessWireless";
        public static readonly Guid _id = Guid.Parse("4CCEBA4E-FA37-4A38-B583-EBCDA28BAF26");

        private readonly Feature _feature;

        public LedBrightnessWireless()
        {
            _feature = new Feature();
            // Name and Id are set on the just-created _feature through the getter, so every
            // default instance carries the same name and id.
            Feature.Name = _name;
            Feature.Id = _id;
            Profile = new Profile();
            State = 0;
            Brightness = 0;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public LedBrightnessWireless Clone()
        {
            return this.Copy();
        }

        public LedBrightnessWireless(LedBrightnessWireless other)
        {
            // The other instance's Feature and Profile references are shared, so a change made
            // through one instance's Profile shows in the other.
            _feature = other.Feature;
            Profile = other.Profile;
            State = other.State;
            Brightness = other.Brightness;
        }

        /// <summary>
        ///     Get the device this feature is a part of
        /// </summary>
        [XmlIgnore]
        public Device Device
        {
            get
            {
                // Device has no storage of its own, so a null Profile makes both accessors throw
                // NullReferenceException.
                return Profile.Device;
            }
            set
            {
                Profile.Device = value;
            }
        }

        [DataMember(Order = 1)]
        [XmlIgnore]
        public Profile Profile { get; set; }

        public Feature Feature
        {
            get { return _feature; }
        }

        [DataMember(Order = 2)]
        [DefaultValue(0)]
        public uint State { get; set; }

        [DataMember(Order = 3)]
        [DefaultValue(0)]
        public uint Brightness { get; set; }

        public override int GetHashCode()
        {
            unchecked
            {
                // The hash starts at 19 and multiplies by 87 before each member is added, wrapping
                // on overflow, e.g. after Feature the result is 1653 plus Feature's hash.
                const int prime = 87;
                var result = 19;
                result = result * prime + Feature.GetHashCode();
                result = result * prime + Profile.GetHashCode();
                result = result * prime + State.GetHashCode();
                result = result * prime + Brightness.GetHashCode();
                return result;
            }
        }

        public override bool Equals(object obj)
        {
            // The as-cast yields null for a null or unrelated obj, which returns false.
            var temp = obj as LedBrightnessWireless;
            if (temp == null) return false;
            return Equals(temp);
        }

        public bool Equals(LedBrightnessWireless other)
        {
            if (other == null) return false;
            // Members are compared in the same order GetHashCode combines them, so equal instances
            // hash alike.
            if (!Feature.Equals(other.Feature)) return false;
            if (!Profile.Equals(other.Profile)) return false;
            if (!State.Equals(other.State)) return false;
            return Brightness.Equals(other.Brightness);
        }

        public override string ToString()
        {
            // String concatenation turns a null Feature or Profile into empty text instead of
            // throwing.
            return Feature + Environment.NewLine +
                Profile + Environment.NewLine +
                "State: " + State + Environment.NewLine +
                "Brightness: " + Brightness;
        }
    }
}
