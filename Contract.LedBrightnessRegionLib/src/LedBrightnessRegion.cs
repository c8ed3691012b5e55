/*
 * Models a serializable LED brightness setting for one region, holding state, brightness and
 * region id alongside its owning profile. A private Feature carrying the static name and id tags
 * each instance. The default constructor builds that Feature, and the copy constructor reuses the
 * source's. Equality, hashing and the text form all use the same five values: feature, profile,
 * state, brightness and region id.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using Contract.Common;

namespace Contract.LedBrightnessRegionLib
{
    [Serializable]
    [DataContract]
    public class LedBrightnessRegion : IFeature, IEquatable<LedBrightnessRegion>, ICloneable
    {
        /// <summary>
        /// Name and id stamped onto each Feature this class creates, including the fallback one
        /// built by the Feature property.
        /// </summary>
        public static readonly string _name = "LedBrightnessRegion";
        public static readonly Guid _id = Guid.Parse("1171E887-73E5-4090-B520-0C4AE9DC37F9");

        readonly Feature _feature;

        #region Object Data
        [DataMember(Order = 1)]
        [XmlIgnore]
        public Profile Profile { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(0)]
        public uint State { get; set; }

        [DataMember(Order = 3)]
        [DefaultValue(0)]
        public uint Brightness { get; set; }

        [DataMember(Order = 4)]
        [DefaultValue(0)]
        public uint RegionId { get; set; }
        #endregion //Object Data

        #region Constructor
        public LedBrightnessRegion()
        {
            _feature = new Feature();
            // Goes through the Feature property, which now returns the field just assigned;
            // setting these before the field is assigned would name a throwaway instance.
            Feature.Name = _name;
            Feature.Id = _id;

            Profile = new Profile();

            State = 0;
            Brightness = 0;
            RegionId = 0;
        }

        #region Copy Constructor
        object ICloneable.Clone()
        {
            return Clone();
        }

        public LedBrightnessRegion Clone()
        {
            return this.Copy();
        }

        public LedBrightnessRegion(LedBrightnessRegion other)
        {
            // Assigns references, so the copy shares its Feature and Profile objects with the
            // source.
            _feature = other.Feature;

            Profile = other.Profile;

            State = other.State;
            Brightness = other.Brightness;
            RegionId = other.RegionId;
        }
        #endregion
        #endregion //Constructor

        [XmlIgnore]
        public Device Device
        {
            // Reads and writes through Profile, so a null Profile throws here.
            get { return this.Profile.Device; }
            set { this.Profile.Device = value; }
        }

        /// <summary>
        /// When the field is null, a new Feature with the static name and id is built on every call
        /// rather than stored.
        /// </summary>
        public Feature Feature { get { return _feature ?? new Feature { Name = _name, Id = _id }; } }

        #region Equality
        public override int GetHashCode()
        {
            unchecked
            {
                // Seed 19, then multiply by 87 per member: the first step gives 19 * 87 = 1653
                // plus the feature hash, and unchecked lets overflow wrap.
                int hashCode = 19;
                hashCode = (hashCode * 87) + Feature.GetHashCode();
                hashCode = (hashCode * 87) + Profile.GetHashCode();
                hashCode = (hashCode * 87) + State.GetHashCode();
                hashCode = (hashCode * 87) + Brightness.GetHashCode();
                hashCode = (hashCode * 87) + RegionId.GetHashCode();
                return hashCode;
            }
        }

        public override bool Equals(object obj)
        {
            // Null or any other type becomes null here and compares unequal.
            var other = obj as LedBrightnessRegion;
            if (other == null)
                return false;

            return this.Equals(other);
        }

        public bool Equals(LedBrightnessRegion other)
        {
            if (other == null ||
                !this.Feature.Equals(other.Feature) ||
                !this.Profile.Equals(other.Profile) ||
                !this.State.Equals(other.State) ||
                !this.Brightness.Equals(other.Brightness) ||
                !this.RegionId.Equals(other.RegionId))
                return false;

            return true;
        }
        #endregion //Equality

        public override string ToString()
        {
            return Feature + Environment.NewLine +
                Profile + Environment.NewLine +
                "State: " + this.State + Environment.NewLine +
                "Brightness: " + this.Brightness + Environment.NewLine +
                "RegionId: " + this.RegionId;
        }
    }
}
