/*
 * Holds an LED power feature's settings: a Profile plus three unsigned state values, tagged with a
 * fixed feature name and Guid. Data contract serialization writes them in member order, while XML
 * serialization skips Profile and Device. Equality, hashing and text output all combine the
 * Feature, the Profile and the three values in the same order. Device reads and writes through the
 * Profile.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Contract.Common;

namespace Contract.LedPowerSettingsLib
{
    [Serializable]
    [DataContract]
    public class LedPowerSettings : IFeature, IEquatable<LedPowerSettings>, ICloneable
    {
        public static readonly string _name = "LedPowerSettings";
        public static readonly Guid _id = Guid.Parse("A8664FC4-37D2-4BB7-978F-5AD11D7383EF");
        /// <summary>
        /// Not a data member, so only the constructors set it; the Feature getter handles the case
        /// where it is null.
        /// </summary>
        private readonly Feature _feature;

        [DataMember(Order = 1)]
        [XmlIgnore]
        public Profile Profile { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(0)]
        public uint DisplayState { get; set; }

        [DataMember(Order = 3)]
        [DefaultValue(0)]
        public uint IdleState { get; set; }

        [DataMember(Order = 4)]
        [DefaultValue(0)]
        public uint IdleStateValue { get; set; }


        public LedPowerSettings()
        {
            _feature = new Feature();
            // Feature returns the _feature just created, so the name and id are set on the stored
            // instance.
            Feature.Name = _name;
            Feature.Id = _id;
            Profile = new Profile();
            DisplayState = 0;
            IdleState = 0;
            IdleStateValue = 0;
        }

        /// <summary>
        /// The explicit interface version returns the typed Clone, which delegates to Copy.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone(); 
        }

        public LedPowerSettings Clone()
        {
            return this.Copy();
        }

        /// <summary>
        /// Copies references, so the new instance shares the same Feature and Profile objects with
        /// other; a null other throws.
        /// </summary>
        public LedPowerSettings(LedPowerSettings other)
        {
            _feature = other.Feature;
            Profile = other.Profile;
            DisplayState = other.DisplayState;
            IdleState = other.IdleState;
            IdleStateValue = other.IdleStateValue;
        }

        [XmlIgnore]
        public Device Device
        {
            // Both accessors throw if Profile is null.
            get { return Profile.Device; }
            set { Profile.Device = value; }
        }

        public Feature Feature
        {
            // When _feature is null, a new Feature is built on each read, so changes made to it
            // are not kept.
            get { return _feature ?? new Feature { Name = _name, Id = _id }; }
        }

        public override int GetHashCode()
        {
            int hash = 19;
            // Unchecked lets the multiply-and-add chain wrap on overflow instead of throwing.
            unchecked
            {
                hash = (hash * 87) + Feature.GetHashCode();
                hash = (hash * 87) + Profile.GetHashCode();
                hash = (hash * 87) + DisplayState.GetHashCode();
                hash = (hash * 87) + IdleState.GetHashCode();
                hash = (hash * 87) + IdleStateValue.GetHashCode();
            }

            return hash;
        }

        public override bool Equals(object obj)
        {
            var other = obj as LedPowerSettings;

            return other != null && Equals(other);
        }

        public bool Equals(LedPowerSettings other)
        {
            // Compares the same fields in the same order as GetHashCode, so equal instances hash
            // alike when Feature and Profile hash consistently with their own Equals.
            return other != null && 
                    (Feature.Equals(other.Feature)) &&
                    (Profile.Equals(other.Profile)) && 
                    (DisplayState.Equals(other.DisplayState)) &&
                    (IdleState.Equals(other.IdleState)) &&
                    (IdleStateValue.Equals(other.IdleStateValue));
        }

        public override string ToString()
        {
            // Each part goes on its own line, with Feature and Profile using their own ToString.
            return Feature + Environment.NewLine +
                    Profile + Environment.NewLine +
                    "DisplayState: " + DisplayState + Environment.NewLine +
                    "IdleState: " + IdleState + Environment.NewLine +
                    "IdleStateValue: " + IdleStateValue;
        }
    }
}
