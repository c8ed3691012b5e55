/*
 * Holds a fan-control setting as a feature: a fixed name and id wrapped in a Feature object, plus
 * a Profile and a FanMode. The Feature is rebuilt by the default constructor and again before
 * data-contract deserialization, because only Profile and Mode are serialized members. Equality,
 * hashing and the text form all combine the same three parts.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Contract.Common;

namespace Contract.System.FanControlLib
{
    [Serializable]
    [DataContract]
    public class FanControl : IFeature, IEquatable<FanControl>, ICloneable
    {
        public static readonly string _name = "FanControl";
        public static readonly Guid _id = Guid.Parse("AF7BD209-E80F-425B-92B2-C68D19C3A714");
        private Feature _feature;

        [DataMember(Order = 1)]
        [XmlIgnore]
        public Profile Profile { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(FanMode.Balanced)]
        public FanMode Mode { get; set; }

        public FanControl()
        {
            // _feature is created here, before Name and Id are written through the Feature
            // property.
            _feature = new Feature();
            Feature.Name = _name;
            Feature.Id = _id;

            Profile = new Profile();
            Mode = FanMode.Balanced;
        }

        /// <summary>
        /// Data-contract deserialization runs no constructor, so without this hook _feature would
        /// stay null after reading; it restores the same fixed name and id.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            _feature = new Feature();
            Feature.Name = _name;
            Feature.Id = _id;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public FanControl Clone()
        {
            return this.Copy();
        }

        /// <summary>
        /// Takes the Feature and Profile that other returns and copies its Mode; other must not be
        /// null.
        /// </summary>
        public FanControl(FanControl other)
        {
            _feature = other.Feature;
            Profile = other.Profile;
            Mode = other.Mode;
        }

        /// <summary>
        /// Reads and writes through Profile, so Profile must be set before this is used.
        /// </summary>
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
            // Starts from 19 and multiplies by 87 before adding each of Feature, Profile and Mode,
            // the same three parts that Equals compares.
            return (((19*87 + Feature.GetHashCode())*87 + Profile.GetHashCode())*87 + Mode.GetHashCode());
        }

        public override bool Equals(object obj)
        {
            FanControl other = obj as FanControl;

            return other != null && Equals(other);
        }

        public bool Equals(FanControl other)
        {
            return other != null &&
                   Feature.Equals(other.Feature) &&
                   Profile.Equals(other.Profile) &&
                   Mode.Equals(other.Mode);
        }

        public override string ToString()
        {
            return Feature + Environment.NewLine +
                   Profile + Environment.NewLine +
                   "Mode: " + Mode;
        }
    }
}
