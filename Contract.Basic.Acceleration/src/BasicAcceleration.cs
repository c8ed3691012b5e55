/*
 * Defines a serializable acceleration feature that pairs a BasicFeature, tagged with a fixed name
 * and GUID, with an unsigned value. Device and Feature pass through to that BasicFeature, and
 * equality, hashing and text output combine both parts.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Contract.Common;

namespace Contract.Basic.Acceleration
{
    [DataContract]
    [Serializable]
    public class BasicAcceleration : IFeature, IEquatable<BasicAcceleration>
    {
        [DataMember(Order = 1)]
        public BasicFeature BasicFeature { get; set; }
        [DataMember(Order = 2)]
        public uint Value { get; set; }

        public static readonly String _name = "BasicAcceleration";
        public static readonly Guid _id = Guid.Parse("589AA648-9AA3-41DB-90BD-F074D16E9286");

        /// <summary>
        /// Tags the new BasicFeature with this type's name and id, so every default instance
        /// identifies as an acceleration feature, and starts Value at zero.
        /// </summary>
        public BasicAcceleration()
        {
            this.BasicFeature = new BasicFeature();
            this.BasicFeature.Feature.Name = _name;
            this.BasicFeature.Feature.Id = _id;
            this.Value = 0;
        }
        /// <summary>
        /// A null other throws a NullReferenceException on the first member access.
        /// </summary>
        public BasicAcceleration(BasicAcceleration other)
        {
            this.BasicFeature = other.BasicFeature;
            this.Value = other.Value;
        }
        public Device Device
        {
            get { return BasicFeature.Device; }
            set { BasicFeature.Device = value; }
        }
        public Feature Feature
        {
            get { return BasicFeature.Feature; }
        }
        public override int GetHashCode()
        {
            unchecked
            {
                // Seed 19 and multiplier 87 mix both parts, and unchecked lets overflow wrap
                // instead of throwing.
                return ((19 * 87) + BasicFeature.GetHashCode()) * 87 + this.Value.GetHashCode();
            }
        }
        public override bool Equals(object obj)
        {
            BasicAcceleration other = obj as BasicAcceleration;
            if (other == null)
            { return false; }
            return this.Equals(other);
        }
        public bool Equals(BasicAcceleration other)
        {
            // A null other gives false.
            return other != null &&
                BasicFeature == other.BasicFeature &&
                this.Value == other.Value;
        }
        public override string ToString()
        {
            // Prints the feature text, a line break, then for example "Value: 5".
            return this.BasicFeature +
                System.Environment.NewLine +
                "Value: " + this.Value;
        }
    }    
}
