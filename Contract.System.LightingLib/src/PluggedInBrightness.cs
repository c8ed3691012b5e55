/*
 * Holds the lighting settings used while plugged in: an on/off flag, a brightness number and a
 * logo effect name. Members serialize as a data contract in the Order given. The type supplies
 * value equality, hashing and a labelled text form matching its on-battery counterpart.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Contract.Common;

namespace Contract.System.LightingLib
{
    [Serializable]
    [DataContract]
    public class PluggedInBrightness : ICloneable, IEquatable<PluggedInBrightness>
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

        object ICloneable.Clone() { return Clone(); }

        /// <summary>
        /// Returns whatever the Copy extension produces; the interface Clone above forwards here.
        /// </summary>
        public PluggedInBrightness Clone() { return this.Copy(); }

        /// <summary>
        /// DefaultValue attributes only describe defaults; these assignments are what set them, so
        /// both must stay in step.
        /// </summary>
        public PluggedInBrightness()
        {
            IsOn = true;
            // Brightness is a uint with no range check, so any value from 0 upward is kept as
            // given.
            Brightness = 100;
            LogoEffect = "static";
        }

        public PluggedInBrightness(PluggedInBrightness other)
        {
            IsOn = other.IsOn;
            Brightness = other.Brightness;
            LogoEffect = other.LogoEffect;
        }

        public override int GetHashCode()
        {
            // Same 19/87 mixing as the on-battery type, so equal settings in either type hash
            // alike; a null LogoEffect throws here.
            int hash = 19;
            hash = hash * 87 + this.IsOn.GetHashCode();
            hash = hash * 87 + this.Brightness.GetHashCode();
            hash = hash * 87 + this.LogoEffect.GetHashCode();
            return hash;
        }

        public override bool Equals(Object obj)
        {
            // A null argument or another type gives null from the cast and so false.
            PluggedInBrightness o = obj as PluggedInBrightness;
            if (o == null)
            {
                return false;
            }

            return Equals(o);
        }

        public bool Equals(PluggedInBrightness other)
        {
            if (other == null)
            {
                return false;
            }

            return IsOn.Equals(other.IsOn)
                   && Brightness.Equals(other.Brightness)
                   && LogoEffect.Equals(other.LogoEffect);
        }

        public override String ToString()
        {
            return $@"Plugged-In IsOn: {IsOn}{Environment.NewLine}Plugged-In Brightness: {Brightness}{Environment.NewLine}Plugged-In LogoEffect: {LogoEffect}{Environment.NewLine}";
        }
    }
}
