/*
 * Describes a DPI limits feature: a minimum, a maximum and a step value plus a flag named
 * Is_Y_Available, held together with a GenericFeature that carries the feature's name, id and
 * device. Data-contract serialization writes the five members in the given order, while XML
 * serialization skips GenericFeature. Equality, hashing and ToString all work over the same five
 * members.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Contract.Common;

namespace Contract.DPILimitsLib
{
    [Serializable]
    [DataContract]
    public class DPILimits : IFeature, IEquatable<DPILimits>, ICloneable
    {
        [DataMember(Order = 1)]
        [XmlIgnore]
        public GenericFeature GenericFeature { get; set; }

        [DataMember(Order = 2)]
        [System.ComponentModel.DefaultValue(0)]
        public uint Minimum { get; set; }

        [DataMember(Order = 3)]
        [System.ComponentModel.DefaultValue(0)]
        public uint Maximum { get; set; }

        [DataMember(Order = 4)]
        [System.ComponentModel.DefaultValue(0)]
        public uint Step { get; set; }

        [DataMember(Order = 5)]
        [System.ComponentModel.DefaultValue(false)]
        public bool Is_Y_Available { get; set; }

        public DPILimits()
        {
            // The static _name and _id are initialized before any instance is built, so every new
            // instance gets the same feature name and id.
            this.GenericFeature = new GenericFeature();
            this.GenericFeature.Feature.Name = _name;
            this.GenericFeature.Feature.Id = _id;
            this.Minimum = 0;
            this.Maximum = 0;
            this.Step = 0;
            this.Is_Y_Available = false;
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        public DPILimits Clone()
        {
            return this.Copy();
        }

        public DPILimits(DPILimits other)
        {
            // GenericFeature is assigned from the source as is, not built anew as in the
            // parameterless constructor.
            GenericFeature = other.GenericFeature;
            Minimum = other.Minimum;
            Maximum = other.Maximum;
            Step = other.Step;
            Is_Y_Available = other.Is_Y_Available;

        }

        /// <summary>
        /// Device reads and writes straight through to GenericFeature.
        /// </summary>
        public Device Device
        {
            get { return GenericFeature.Device; }
            set { GenericFeature.Device = value; }
        }
        public Feature Feature
        {
            get { return GenericFeature.Feature; }
        }        

        public static readonly string _name = "DPILimits";
        public static readonly Guid _id = Guid.Parse("5DFC9291-8187-4A14-8433-4BD81370CA62");

        public override int GetHashCode()
        {
            // Computes ((((19*87+g)*87+min)*87+max)*87+step)*87+flag, and unchecked lets overflow
            // wrap instead of throwing.
            unchecked
            {
                int hash = 19;
                hash = hash * 87 + GenericFeature.GetHashCode();
                hash = hash * 87 + Minimum.GetHashCode();
                hash = hash * 87 + Maximum.GetHashCode();
                hash = hash * 87 + Step.GetHashCode();
                hash = hash * 87 + Is_Y_Available.GetHashCode();
                return hash;
            }
        }

        public override bool Equals(object obj)
        {
            // The as cast gives null for null or for any other type, so both cases return false.
            DPILimits type = obj as DPILimits;
            if (type == null)
            {
                return false;
            }
            return Equals(type);
        }

        public bool Equals(DPILimits other)
        {
            // Compares the same five members that GetHashCode combines, so equal objects get equal
            // hashes, and a null argument gives false.
            if (other != null
                && GenericFeature.Equals(other.GenericFeature)
                && Minimum.Equals(other.Minimum)
                && Maximum.Equals(other.Maximum)
                && Step.Equals(other.Step)
                && Is_Y_Available.Equals(other.Is_Y_Available)
                )
            {
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            // Puts each field on its own line after the GenericFeature text, for example "Minimum:
            // 100".
            return GenericFeature + Environment.NewLine
                + "Minimum: " + Minimum + Environment.NewLine
                + "Maximum: " + Maximum + Environment.NewLine
                + "Step: " + Step + Environment.NewLine
                + "Is_Y_Available: " + Is_Y_Available.ToString();               
        }
    }
}
