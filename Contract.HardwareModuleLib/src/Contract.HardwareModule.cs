/*
 * Models a hardware module as a feature that pairs a GenericFeature with an integer Type,
 * serializable through data contracts. The default constructor stamps the feature's fixed name and
 * id, while equality, hashing and ToString all combine both members.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Contract.Common;

namespace Contract.HardwareModuleLib
{
    [Serializable]
    [DataContract]
    public class HardwareModule : IFeature, IEquatable<HardwareModule>, ICloneable
    {
        /// <summary>
        /// XmlSerializer skips this property, but DataContractSerializer writes it first.
        /// </summary>
        [DataMember(Order = 1)]
        [XmlIgnore]
        public GenericFeature GenericFeature { get; set; }
        [DataMember(Order = 2, IsRequired = true)]
        public int Type { get; set; }

        public static readonly String _name = "HardwareModule";
        public static readonly Guid _id = Guid.Parse("527A9338-FF18-4366-9C61-7C4096879CB3");
            
        /// <summary>
        /// Stamps the class-wide name and id onto the new feature so every default-built module
        /// identifies as the same feature kind.
        /// </summary>
        public HardwareModule()
        {
            GenericFeature = new GenericFeature();
            GenericFeature.Feature.Name = _name;
            GenericFeature.Feature.Id = _id;
            Type = 0;
        }

        /// <summary>
        /// The explicit interface member forwards to the typed Clone, so callers holding an
        /// ICloneable get the same copy.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        public HardwareModule Clone()
        {
            return this.Copy();
        }

        public HardwareModule(HardwareModule other)
        { 
            GenericFeature = other.GenericFeature;
            Type = other.Type;
        }

        #region IFeature Members

        [XmlIgnore]
        public Device Device
        {
            get
            {
                return GenericFeature.Device;
            }
            set
            {
                GenericFeature.Device = value;
            }
        }

        public Feature Feature
        {
            get
            {
                return GenericFeature.Feature;
            }
        }

        public override int GetHashCode()
        {
            // Mixes both members so it agrees with Equals; for example, a GenericFeature hash of 0
            // and Type 2 gives (1653 + 0) * 87 + 2 = 143813.
            return (19 * 87 + GenericFeature.GetHashCode()) * 87 + Type.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // A null or non-HardwareModule argument fails the cast and yields false.
            HardwareModule other = obj as HardwareModule;

            if (other == null)
            {
                return false;
            }
            else
            {
                return Equals(other);
            }
        }

        public bool Equals(HardwareModule other)
        {
            if (other == null)
            {
                return false;
            }
            else
            {
                // Two modules are equal only when both the GenericFeature and the Type match.
                return GenericFeature.Equals(other.GenericFeature) &&
                       Type.Equals(other.Type);
            }
        }

        public override String ToString()
        {
            String s = 
                GenericFeature + Environment.NewLine +
                "Type: " + Type + Environment.NewLine;

            return s;
        }

        #endregion
    }
}
