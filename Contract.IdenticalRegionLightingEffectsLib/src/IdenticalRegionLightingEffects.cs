/*
 * Wraps a GenericFeature as a feature stamped with a fixed name and Guid, and forwards its Device
 * and Feature to that wrapped object. Equality, hashing and text output all depend only on the
 * wrapped GenericFeature.
 */
using Contract.Common;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Contract.IdenticalRegionLightingEffectsLib
{
    [Serializable, DataContract]
    public class IdenticalRegionLightingEffects : IFeature, IEquatable<IdenticalRegionLightingEffects>, ICloneable
    {
        public static readonly string _name = "IdenticalRegionLightingEffects";
        public static readonly Guid _id = Guid.Parse("EABF0B4E-6D70-4D4A-832D-327FD57D915F");

        /// <summary>
        /// Stamps the fixed name and id onto the new feature, so every default-built instance
        /// identifies as the same feature.
        /// </summary>
        public IdenticalRegionLightingEffects()
        {
            GenericFeature = new GenericFeature();
            GenericFeature.Feature.Name = _name;
            GenericFeature.Feature.Id = _id;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public IdenticalRegionLightingEffects Clone()
        {
            return this.Copy();
        }

        /// <summary>
        /// Takes the other instance's GenericFeature as its own wrapped feature.
        /// </summary>
        public IdenticalRegionLightingEffects(IdenticalRegionLightingEffects other)
        {
            GenericFeature = other.GenericFeature;
        }

        [XmlIgnore]
        public Device Device
        {
            get { return GenericFeature.Device; }
            set { GenericFeature.Device = value; }
        }

        /// <summary>
        /// The data contract serializer writes this as the first member, while the XML serializer
        /// skips it.
        /// </summary>
        [DataMember(Order = 1), XmlIgnore]
        public GenericFeature GenericFeature { get; set; }

        public Feature Feature
        {
            get { return GenericFeature.Feature; }
        }

        public override int GetHashCode()
        {
            // 19*87 is the constant 1653, so the hash is 1653 plus the wrapped feature's hash,
            // which keeps it consistent with Equals.
            return unchecked(19*87) + GenericFeature.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Null and objects of any other type fail this cast and compare unequal before the
            // typed comparison runs.
            var item = obj as IdenticalRegionLightingEffects;
            if (item == null)
                return false;
            else
                return Equals(item);
        }

        public bool Equals(IdenticalRegionLightingEffects other)
        {
            return other != null &&
                   GenericFeature.Equals(other.GenericFeature);
        }

        public override string ToString()
        {
            // Ends the wrapped feature's text with a line break, so features concatenated together
            // print on separate lines.
            return GenericFeature + Environment.NewLine;
        }
    }
}
