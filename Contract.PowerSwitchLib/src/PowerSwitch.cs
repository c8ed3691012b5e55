using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Contract.Common;

namespace Contract.PowerSwitchLib
{
    /// <summary>
    /// Feature as a simple power switch
    /// </summary>
    [Serializable]
    [DataContract]
    public class PowerSwitch : IFeature, IEquatable<PowerSwitch>, ICloneable
    {
        /// <summary>
        /// The underlying generic feature
        /// </summary>
        [DataMember(Order = 1)]
        [XmlIgnore]
        public GenericFeature GenericFeature { get; set; }

        /// <summary>
        /// State of power switch
        /// </summary>
        [DataMember(Order = 2)]
        [DefaultValue(0)]
        public uint State { get; set; }

        /// <summary>
        /// Name of this feature
        /// </summary>
        public static readonly string _name = "PowerSwitch";

        /// <summary>
        /// Id of this feature
        /// </summary>
        public static readonly Guid _id = Guid.Parse("DD6FC555-5734-4489-A3E8-A9C8991F3126");

        /// <summary>
        /// Default constructor
        /// </summary>
        public PowerSwitch()
        {
            GenericFeature = new GenericFeature();
            // Every instance starts with the fixed name and id, so two new switches with equal
            // State and Device compare equal.
            GenericFeature.Feature.Name = _name;
            GenericFeature.Feature.Id = _id;

            // Zero matches the DefaultValue declared on State.
            State = 0;
        }

        /// <summary>
        /// The explicit interface member hands back the typed clone.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="other">Object to copy</param>
        public PowerSwitch(PowerSwitch other)
        {
            // The same GenericFeature instance is shared, not copied, so changes to its Device or
            // Feature through either object are seen by both. A null other throws.
            this.GenericFeature = other.GenericFeature;
            this.State = other.State;
        }

        /// <summary>
        /// Clone this instance
        /// </summary>
        /// <returns>A clone of this instance</returns>
        public PowerSwitch Clone()
        {
            return this.Copy();
        }

        /// <summary>
        /// Device control
        /// </summary>
        public Device Device { get { return GenericFeature.Device; } set { GenericFeature.Device = value; } }

        /// <summary>
        /// Feature information
        /// </summary>
        public Feature Feature { get { return GenericFeature.Feature; } }

        /// <summary>
        /// Hash for this instance
        /// </summary>
        /// <returns>Hash</returns>
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                int hash = 19;

                // Hashes the same two members that Equals compares, so equal switches give equal
                // hashes; the seed and multiplier only spread the values.
                hash = hash * 87 + GenericFeature.GetHashCode();
                hash = hash * 87 + State.GetHashCode();

                return hash;
            }
        }

        /// <summary>
        /// Equals for object
        /// </summary>
        /// <param name="obj">Object to compare to</param>
        /// <returns>Equals state</returns>
        public override bool Equals(object obj)
        {
            var other = obj as PowerSwitch;

            // A null or any other type is never equal to a switch.
            if (other == null)
                return false;

            return this.Equals(other);
        }

        /// <summary>
        /// Equals for object
        /// </summary>
        /// <param name="other">Object to compare to</param>
        /// <returns>Equals state</returns>
        public bool Equals(PowerSwitch other)
        {
            if (other == null)
                return false;

            // Comparison goes through GenericFeature's own Equals, so it is only as deep as that
            // type defines; a null GenericFeature on this side throws.
            if (!this.GenericFeature.Equals(other.GenericFeature))
                return false;

            if (!this.State.Equals(other.State))
                return false;

            return true;
        }

        /// <summary>
        /// string for this instance
        /// </summary>
        /// <returns>String</returns>
        public override string ToString()
        {
            // The feature text comes first, then the state on its own line, such as "State: 1".
            return GenericFeature + Environment.NewLine + "State: " + State;
        }
    }
}
