/*
 * Holds a DPI feature record made of a profile, X and Y values and an independence flag, written
 * by data-contract serialization in the declared member order. The parameterless constructor
 * stamps the fixed feature name and id, and the copy constructor takes the other instance's
 * feature, profile and values. Equality and hashing use the same five values, so two instances are
 * equal only when all five match.
 */
using Contract.Common;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Contract.DPILib
{
    [Serializable, DataContract]
    public class DPI : IFeature, IEquatable<DPI>, ICloneable
    {
        private readonly Feature _feature;

        /// <summary>
        /// XmlIgnore keeps Profile out of XML serialization, while data-contract serialization
        /// still writes it first.
        /// </summary>
        [XmlIgnore, DataMember(Order = 1)]
        public Profile Profile { get; set; }

        [DataMember(Order = 2), DefaultValue(0)]
        public uint X { get; set; }

        [DataMember(Order = 3), DefaultValue(0)]
        public uint Y { get; set; }

        [DataMember(Order = 4), DefaultValue(false)]
        public bool Independent { get; set; }

        public static readonly String _name = "DPI";

        public static readonly Guid _id =
            System.Guid.Parse("BC7FC799-B384-4BF0-AE25-7839EB32611E");

        public DPI() {
            _feature = new Feature();

            // Name and Id are set through the Feature property, which at this point returns the
            // _feature just assigned.
            Feature.Name = _name;
            Feature.Id = _id;

            Profile = new Profile();

            X = 0;
            Y = 0;

            Independent = false;
        }

        object ICloneable.Clone() { return Clone(); }

        public DPI Clone() { return this.Copy(); }

        public DPI(DPI other) {
            _feature = other.Feature;

            Profile = other.Profile;

            X = other.X;
            Y = other.Y;

            Independent = other.Independent;
        }

        [XmlIgnore]
        public Device Device {
            // Reading or assigning Device goes through Profile, so setting it changes the Device
            // held by the current Profile.
            get { return Profile.Device; }
            set { Profile.Device = value; }
        }

        public Feature Feature {
            // When _feature is null, for example when an instance is created without running a
            // constructor, a fresh feature with the fixed name and id is returned on each call.
            get { return _feature ?? new Feature { Name = _name, Id = _id }; }
        }

        public override int GetHashCode() {
            // unchecked lets the multiply-add chain wrap on overflow instead of throwing in a
            // checked build.
            unchecked {
                int hash = 19;
                hash = 87 * hash + Feature.GetHashCode();
                hash = 87 * hash + Profile.GetHashCode();
                hash = 87 * hash + X.GetHashCode();
                hash = 87 * hash + Y.GetHashCode();
                hash = 87 * hash + Independent.GetHashCode();
                return hash;
            }
        }

        /// <summary>
        /// An object that is not a DPI becomes null here and so compares unequal.
        /// </summary>
        public override bool Equals(Object obj) { return Equals(obj as DPI); }

        public bool Equals(DPI other) {
            if (other == null) {
                return false;
            }
            if (!Feature.Equals(other.Feature)) {
                return false;
            }
            if (!Profile.Equals(other.Profile)) {
                return false;
            }
            if (!X.Equals(other.X)) {
                return false;
            }
            if (!Y.Equals(other.Y)) {
                return false;
            }
            if (!Independent.Equals(other.Independent)) {
                return false;
            }
            return true;
        }

        public override String ToString() {
            return Feature + Environment.NewLine + Profile + Environment.NewLine +
                "X: " + X + Environment.NewLine +
                "Y: " + Y + Environment.NewLine +
                "Independent: " + Independent.ToString();
        }
    }
}
