/*
 * Models a device's battery reading as a feature. It holds a GenericFeature stamped with the fixed
 * Battery name and id, plus a charge percentage and a BatteryState. The default constructor sets
 * that name and id, and the Device and Feature properties read through to GenericFeature.
 * Equality, hashing and ToString all combine the same three values, so batteries that compare
 * equal also hash alike.
 */
namespace Contract.BatteryLib
{
    using Contract.Common;
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// Battery. Describes a Battery
    /// </summary>
    [Serializable][DataContract]
    public class Battery : IFeature, IEquatable<Battery>, ICloneable
    {
        /// <summary>
        /// The default constructor writes this name and id into the new instance's Feature to
        /// identify this feature type.
        /// </summary>
        public static readonly string _name = "Battery";
        public static readonly Guid _id = Guid.Parse("1315D015-E350-4541-9658-A6030FB62776");

        /// <summary>
        /// The generic feature information, e.g. feature name and id
        /// </summary>
        [DataMember(Order = 1)]
        [XmlIgnore]
        public GenericFeature GenericFeature { get; set; }

        /// <summary>
        /// Battery Percentage
        /// </summary>
        [DataMember(Order = 2)]
        [DefaultValue(0)]
        public uint BatteryPercentage { get; set; }

        /// <summary>
        /// State of Battery in Device e.g. charging, not charging, error
        /// </summary>
        [DataMember(Order = 3)]
        [DefaultValue(BatteryState.Invalid)]
        public BatteryState BatteryState { get; set; }

        /// <summary>
        /// Creates a default object
        /// </summary>
        public Battery()
        {
            GenericFeature = new GenericFeature();
            GenericFeature.Feature.Name = _name;
            GenericFeature.Feature.Id = _id;

            // A new battery starts at zero percent and the Invalid state until a real reading is
            // assigned, which matches the DefaultValue attributes.
            this.BatteryPercentage = 0;
            this.BatteryState = BatteryState.Invalid;
        }

        #region ICloneable Explicit Implementation
        object ICloneable.Clone() { return this.Clone(); }
        #endregion
        public Battery Clone() { return this.Copy(); }
        #region Copy Constructors
        /// <summary>
        /// Takes the other battery's three values as they are. Other must not be null, because its
        /// members are read without a check.
        /// </summary>
        public Battery(Battery other)
        {
            this.GenericFeature = other.GenericFeature;
            this.BatteryPercentage = other.BatteryPercentage;
            this.BatteryState = other.BatteryState;
        }
        #endregion
        #region IFeature Convenience methods
        public Device Device
        {
            get { return GenericFeature.Device; }
            set { GenericFeature.Device = value; }
        }
        public Feature Feature
        {
            get { return GenericFeature.Feature; }
        }
        #endregion

        #region System.Object overrides
        public override int GetHashCode()
        {
            // Starts from 19 and multiplies by 87 before adding each value. Unchecked lets the
            // products wrap on overflow instead of throwing.
            return unchecked(((19 * 87 + GenericFeature.GetHashCode())
                * 87 + this.BatteryPercentage.GetHashCode())
                * 87 + this.BatteryState.GetHashCode());
        }
        public override bool Equals(object obj)
        {
            // Any object that is not a Battery, including null, compares unequal; otherwise the
            // typed Equals decides.
            Battery battery = obj as Battery;
            if (battery == null) return false;
            return Equals(battery);
        }
        #endregion
        public bool Equals(Battery other)
        {
            if (other == null) return false;
            return this.GenericFeature.Equals(other.GenericFeature)
                && this.BatteryPercentage.Equals(other.BatteryPercentage)
                && this.BatteryState.Equals(other.BatteryState);
        }
        public override string ToString()
        {
            // GenericFeature's own text comes first, followed by one line each for the percentage
            // and the state.
            return GenericFeature + Environment.NewLine
                + "Battery Percentage: " + BatteryPercentage + Environment.NewLine
                + "Battery State: " + BatteryState;
        }
    }
}
