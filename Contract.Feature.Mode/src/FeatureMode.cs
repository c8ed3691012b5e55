/*
 * Models a feature that carries one unsigned mode value next to a GenericFeature holding its name,
 * id and device. The default constructor stamps the fixed name and id, and the copy constructor
 * reuses the source's GenericFeature. Equality, hashing and text output all combine GenericFeature
 * with Mode.
 */
using System.Runtime.Serialization;
using Contract.Common;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Contract.Feature.Mode
{
    [Serializable]
    [DataContract]
    public class FeatureMode : IFeature, IEquatable<FeatureMode>, ICloneable
    {
        /// <summary>
        /// XmlIgnore keeps this out of XML output, so XML carries only Mode, while the data
        /// contract includes both.
        /// </summary>
        [DataMember(Order = 1)]
        [XmlIgnore]
        public GenericFeature GenericFeature { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(0)]
        public UInt32 Mode { get; set; }

        public static readonly string _name = "FeatureMode";
        public static readonly Guid _id =
            Guid.Parse("5581F568-222A-4B1F-9F2E-09BDBF56D935");

        /// <summary>
        /// Default constructor of FeatureMode
        /// </summary>
        public FeatureMode()
        {
            // Feature is written right after creation, so the GenericFeature constructor must
            // supply a non-null Feature.
            GenericFeature = new GenericFeature();
            GenericFeature.Feature.Name = _name;
            GenericFeature.Feature.Id = _id;
            Mode = 0;
        }
        object ICloneable.Clone()
        {
            return this.Clone();
        }
        public FeatureMode Clone()
        {
            return this.Copy();
        }
        /// <summary>
        /// Copy constructor of FeatureMode
        /// </summary>
        /// <param name="other">source</param>
        public FeatureMode(FeatureMode other)
        {
            // The name and id come from the source's GenericFeature, not from _name and _id.
            GenericFeature = other.GenericFeature;
            Mode = other.Mode;
        }
        public Device Device
        {
            get { return GenericFeature.Device; }
            set { GenericFeature.Device = value; }
        }


        public Contract.Common.Feature Feature
        {
            get { return GenericFeature.Feature; }
        }

        public override int GetHashCode()
        {
            // overflow is okay
            unchecked
            {
                // Example: a GenericFeature hash g and Mode 3 give (19*87 + g)*87 + 3.
                int hash = 19;
                hash = (hash * 87) + GenericFeature.GetHashCode();
                hash = (hash * 87) + Mode.GetHashCode();

                return hash;
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as FeatureMode;

            if (other == null)
            {
                return false;
            }

            return Equals(other);
        }

        public bool Equals(FeatureMode other)
        {
            // GenericFeature's own Equals decides whether instances with equal Mode match.
            return (other != null) &&
                   GenericFeature.Equals(other.GenericFeature) &&
                   Mode.Equals(other.Mode);
        }

        public override string ToString()
        {
            // Example output: GenericFeature's text, a line break, then "Mode: 3".
            return GenericFeature + Environment.NewLine
                   + "Mode: " + Mode;
        }
    }
}
