/*
 * Models a serializable power-management feature: sleep timeout, LED blink percentage, dock
 * charging effect and a color, alongside a GenericFeature whose Feature name and id come from the
 * static fields. The parameterless constructor seeds the defaults, and HasValue counts the record
 * as set only when DockChargingEffect differs from Invalid. Equality, hashing and ToString each
 * walk the same five properties in the same order, so a new property must be added to all three
 * and to the copy constructor.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Contract.Common;

namespace Contract.PowerManagementLib
{
    [Serializable]
    [DataContract]
    public class PowerManagement : IFeature, IEquatable<PowerManagement>, ICloneable
    {
        /// <summary>
        /// XmlIgnore keeps this out of XML output while the data contract still carries it first.
        /// </summary>
        [DataMember(Order = 1)]
        [XmlIgnore]
        public GenericFeature GenericFeature { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(0)]
        public int SleepModeInSeconds { get; set; }

        [DataMember(Order = 3)]
        [DefaultValue(0)]
        public int BlinkLedPercentage { get; set; }

        [DataMember(Order = 4)]
        [DefaultValue(DockChargingEffect.Invalid)]
        public DockChargingEffect DockChargingEffect { get; set; }

        [DataMember(Order = 5)]
        public RzColor Color { get; set; }

        /// <summary>
        /// XmlSerializer calls this by naming convention and omits Color when it is null or reports
        /// no value.
        /// </summary>
        public bool ShouldSerializeColor()
        {
            return Color?.HasValue() ?? false;
        }

        #region Generic Feature

        public PowerManagement()
        {
            GenericFeature = new GenericFeature();
            // Static readonly initializers run before any instance constructor, so _name and _id
            // are ready here despite being declared later.
            GenericFeature.Feature.Name = _name;
            GenericFeature.Feature.Id = _id;
            SleepModeInSeconds = 0;
            BlinkLedPercentage = 0;
            DockChargingEffect = DockChargingEffect.Invalid;
            Color = new RzColor();
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public PowerManagement Clone()
        {
            return ObjectExtensions.Copy(this);
        }

        public bool HasValue()
        {
            // Sleep and blink values are ignored here; any effect other than Invalid (-1) makes
            // the record count as set.
            return !DockChargingEffect.Equals(DockChargingEffect.Invalid);
        }

        public static readonly string _name = nameof(PowerManagement);
        public static readonly Guid _id = Guid.Parse("B57A714B-12F4-4920-BA61-779055F26E68");

        /// <summary>
        /// Fields are assigned directly, not cloned, so reference-typed members end up shared with
        /// other; a null other throws.
        /// </summary>
        public PowerManagement(PowerManagement other)
        {
            GenericFeature = other.GenericFeature;
            SleepModeInSeconds = other.SleepModeInSeconds;
            BlinkLedPercentage = other.BlinkLedPercentage;
            DockChargingEffect = other.DockChargingEffect;
            Color = other.Color;
        }

        public Device Device
        {
            // Forwards to GenericFeature, so a null GenericFeature throws here.
            get { return GenericFeature.Device; }
            set { GenericFeature.Device = value; }
        }

        public Feature Feature => GenericFeature.Feature;

        public override int GetHashCode()
        {
            // Starts from 19*87 plus GenericFeature's hash, then each step multiplies by 87 and
            // adds the next field, so reordering fields changes every hash.
            var hash = unchecked(19*87 + GenericFeature.GetHashCode());
            hash = hash * 87 + SleepModeInSeconds.GetHashCode();
            hash = hash * 87 + BlinkLedPercentage.GetHashCode();
            hash = hash * 87 + DockChargingEffect.GetHashCode();
            hash = hash * 87 + Color.GetHashCode();
            return hash;
        }

        public override bool Equals(object obj)
        {
            var other = obj as PowerManagement;
            if (other == null) return false;
            return Equals(other);
        }

        public bool Equals(PowerManagement other)
        {
            if (other == null) return false;

            return GenericFeature.Equals(other.GenericFeature) &&
                   SleepModeInSeconds.Equals(other.SleepModeInSeconds) &&
                   BlinkLedPercentage.Equals(other.BlinkLedPercentage) &&
                   DockChargingEffect.Equals(other.DockChargingEffect) &&
                   Color.Equals(other.Color);
        }

        public override string ToString()
        {
            return GenericFeature + Environment.NewLine +
                   $"{nameof(SleepModeInSeconds)}: {SleepModeInSeconds}" + Environment.NewLine +
                   $"{nameof(BlinkLedPercentage)}: {BlinkLedPercentage}" + Environment.NewLine +
                   $"{nameof(DockChargingEffect)}: {DockChargingEffect}" + Environment.NewLine +
                   $"{nameof(Color)}: {Color}";
        }

        #endregion
    }

    public enum DockChargingEffect
    {
        /// <summary>
        /// Invalid is the constructor default and the sentinel HasValue tests against.
        /// </summary>
        [EnumMember] Invalid = -1,
        [EnumMember] BatteryLevelIndicator = 0,
        [EnumMember] FollowCurrentLightingEffect = 1,
        [EnumMember] None = 2
    }
}
