/*
 * Holds the lighting settings used while on battery: an on/off flag, a brightness number and a
 * logo effect name. It is a data contract whose members serialize in the fixed Order shown. Value
 * equality, a combined hash and a labelled text form let instances be compared and logged.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Contract.Common;

namespace Contract.System.LightingLib
{
    [Serializable]
    [DataContract]
    public class OnBatteryBrightness : ICloneable, IEquatable<OnBatteryBrightness>
    {
        [DataMember(Order = 1)]
        [DefaultValue(true)]
        public bool IsOn { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(100)]
        public uint Brightness { get; set; }

        [DataMember(Order = 3)]
        [DefaultValue("static")]
        public string LogoEffect { get; set; }

        /// <summary>
        /// The interface version forwards to the typed Clone, so both return the same Copy result.
        /// </summary>
        object ICloneable.Clone() { return Clone(); }

        public OnBatteryBrightness()
        {
            IsOn = true;
            Brightness = 100;
            LogoEffect = "static";
        }

        public OnBatteryBrightness Clone() { return this.Copy(); }

        /// <summary>
        /// Copies each value across; other must be non-null or this throws.
        /// </summary>
        public OnBatteryBrightness(OnBatteryBrightness other)
        {
            IsOn = other.IsOn;
            Brightness = other.Brightness;
            LogoEffect = other.LogoEffect;
        }

        public override int GetHashCode()
        {
            // Seed 19 and multiplier 87 mix the values in order. With defaults, the first steps
            // give 19*87+1=1654, then 1654*87+100=143998, before the string hash is added. A null
            // LogoEffect makes this throw.
            int hash = 19;
            hash = hash * 87 + this.IsOn.GetHashCode();
            hash = hash * 87 + this.Brightness.GetHashCode();
            hash = hash * 87 + this.LogoEffect.GetHashCode();
            return hash;
        }

        public override bool Equals(Object obj)
        {
            OnBatteryBrightness o = obj as OnBatteryBrightness;
            if (o == null)
            {
                return false;
            }

            return Equals(o);
        }

        public bool Equals(OnBatteryBrightness other)
        {
            if (other == null)
            {
                return false;
            }

            // Stops at the first mismatch; the string comparison is ordinal, and a null LogoEffect
            // on this side throws.
            return IsOn.Equals(other.IsOn)
                   && Brightness.Equals(other.Brightness)
                   && LogoEffect.Equals(other.LogoEffect);
        }

        public override String ToString()
        {
            return $@"On-Battery IsOn: {IsOn}{Environment.NewLine}On-Battery Brightness: {Brightness}{Environment.NewLine}On-Battery LogoEffect: {LogoEffect}{Environment.NewLine}";
        }
    }
}
