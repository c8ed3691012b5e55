/*
 * Models a power-source feature as a GenericFeature, which holds the feature's name, id and
 * device, plus a numeric State. The default constructor stamps the fixed name and GUID onto that
 * feature. Device and Feature forward to GenericFeature, so it must be set before they are read.
 * Equality and hashing use the same two values.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Contract.Common;

namespace Contract.PowerSourceLib
{
    [Serializable]
    [DataContract]
    public class PowerSource : IFeature, IEquatable<PowerSource>, ICloneable
    {
        // -------------------------   Beginning of class implementation of IFeature ---------------------
       
            [DataMember(Order = 1)]
            [XmlIgnore]
            public GenericFeature GenericFeature { get; set; }

            /// <summary>
            /// Explicit ICloneable member, so callers holding an ICloneable get the same result as
            /// the typed Clone.
            /// </summary>
            object ICloneable.Clone()
            {
                return this.Clone();
            }
            public PowerSource Clone()
            {
                return this.Copy();
            }

            public Device Device
            {
                get { return GenericFeature.Device; }
                set { GenericFeature.Device = value; }
            }
            public Feature Feature
            {
                get { return GenericFeature.Feature; }
            }

            [DataMember(Order = 2)]
            [DefaultValue(0)]
            public uint State { get; set; }


        // -------------------------   End of class interface implementation -----------------------
        public static readonly string _name = "PowerSource";
        public static readonly Guid _id = Guid.Parse("C86194AC-EE2F-4743-B489-69F231AEA791");


        /// <summary>
        /// Fills GenericFeature first, so that Device and Feature have an object to forward to.
        /// </summary>
        public PowerSource()
        {
            this.GenericFeature = new GenericFeature();
            this.GenericFeature.Feature.Name = _name;
            this.GenericFeature.Feature.Id = _id;
            
            this.State = 0;
        }

        // copy construction
        public PowerSource(PowerSource other)
        {
            // Reuses other's GenericFeature value rather than building a new one, so the copy
            // keeps the same name and id.
            this.GenericFeature = other.GenericFeature;
            this.State = other.State;
        }

        public override int GetHashCode()
        {
            // With State 0 the result is (1653 + g) * 87, where g is GenericFeature's hash.
            return (19 * 87 + GenericFeature.GetHashCode()) * 87 + State.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            var other = obj as PowerSource;
            // Null or a non-PowerSource argument gives false without calling the typed overload.
            return other == null ? false : Equals(other);
        }
        public bool Equals(PowerSource other)
        {
            return
                other != null &&
                this.GenericFeature.Equals(other.GenericFeature) &&
                this.State.Equals(other.State);
        }

        public override string ToString()
        {
            // GenericFeature's text comes first, then State on its own line.
            return this.GenericFeature + System.Environment.NewLine +
                "State: " + this.State;
        }
    }
}
