/*
 * Holds a DPI feature value made of X and Y readings and an Independent flag, wrapped around a
 * BasicFeature that carries the feature's name, id and device. The default constructor writes the
 * class's static name and id into that wrapped feature. Device and Feature pass straight through
 * to it. Equality, hashing and ToString each combine the wrapped feature with the three own
 * values.
 */
using System;
using System.Xml.Serialization;
using Contract.Common;

namespace Contract.Basic.DPI
{
    [System.Serializable(), System.Runtime.Serialization.DataContractAttribute()]
    public class BasicDPI : IFeature, IEquatable<BasicDPI>
    {
        /// <summary>
        /// The default constructor writes this name and the id below into each instance it builds,
        /// so all such instances report the same feature identity.
        /// </summary>
        public static readonly string _name = "BasicDPI";
        public static readonly Guid _id = Guid.Parse("3898D9A1-DA95-4AF7-B337-8D15942325F5");

        /// <summary>
        /// Serialized first under the data contract, but XmlSerializer skips it.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Order = 1), XmlIgnore()]
        public BasicFeature BasicFeature { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)] 
        public uint X { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public uint Y { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public bool Independent { get; set; }

        public BasicDPI()
        {
            this.BasicFeature = new BasicFeature();
            this.BasicFeature.Feature.Name = BasicDPI._name;
            this.BasicFeature.Feature.Id = BasicDPI._id;

            this.X = 0;
            this.Y = 0;
            this.Independent = false;
        }

        /// <summary>
        /// Copies the BasicFeature reference rather than building a new one; a null other throws
        /// NullReferenceException.
        /// </summary>
        public BasicDPI(BasicDPI other)
        {
            this.BasicFeature = other.BasicFeature;
            this.X = other.X;
            this.Y = other.Y;
            this.Independent = other.Independent;
        }

        [XmlIgnore()]
        public Device Device
        {
            get { return this.BasicFeature.Device; }
            set { this.BasicFeature.Device = value; } 
        }

        public Feature Feature
        {
            get { return this.BasicFeature.Feature; }
        }

        public override int GetHashCode()
        {
            // Unchecked lets each multiply-and-add wrap on overflow; the first step gives 19 * 87
            // = 1653 plus the BasicFeature hash.
            unchecked
            {
                int hash = 19;
                hash = hash * 87 + this.BasicFeature.GetHashCode();

                hash = hash * 87 + this.X.GetHashCode(); ;
                hash = hash * 87 + this.Y.GetHashCode();
                hash = hash * 87 + this.Independent.GetHashCode();
                return hash;
            }
        }

        public override bool Equals(Object obj)
        {
            BasicDPI Other = obj as BasicDPI;
            if (null == Other)
                return false;

            return this.Equals((BasicDPI)obj);
        }

        public bool Equals(BasicDPI other)
        {
            // BasicFeature is compared with ==, so the result follows however that type defines
            // the operator.
            return other != null && BasicFeature == other.BasicFeature && 
                                    this.X == other.X &&
                                    this.Y == other.Y &&
                                    this.Independent == other.Independent;
        }

        public override string ToString()
        {
            return this.BasicFeature + Environment.NewLine +
                   "X: " + this.X + Environment.NewLine +
                   "Y: " + this.Y + Environment.NewLine +
                   "Independent: " + this.Independent.ToString();
        }
    }
}
