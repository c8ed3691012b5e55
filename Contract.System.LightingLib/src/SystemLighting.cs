/*
 * Describes one lighting feature: a profile, a link flag, the current on/off state, brightness and
 * logo effect, plus nested plugged-in, on-battery and low-battery turn-off settings. The
 * parameterless constructor gives every member a default, including fresh nested objects. The copy
 * constructor shares the source's nested instances and Profile instead of building new ones.
 * Equality and hashing walk the same nine values in the same order. ToString appends each nested
 * object's own labelled lines.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Contract.Common;

namespace Contract.System.LightingLib
{
    [Serializable]
    [DataContract]
    public class SystemLighting : IFeature, ICloneable, IEquatable<SystemLighting>
    {
        /// <summary>
        /// This name and id give every instance the same feature identity, and Feature falls back
        /// to them.
        /// </summary>
        public static readonly string _name = "SystemLighting";
        public static readonly Guid _id = Guid.Parse("114B20DC-E2DF-4045-B4E3-C993A957FD3F");
        /// <summary>
        /// Not a data member, so it is never serialized; Feature covers the case where it is null.
        /// </summary>
        private readonly Feature _feature;

        /// <summary>
        /// Kept in the data contract but skipped by XmlSerializer.
        /// </summary>
        [DataMember(Order = 1)]
        [XmlIgnore]
        public Profile Profile { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(false)]
        public bool IsLinked { get; set; }

        [DataMember(Order = 3)]
        [DefaultValue(true)]
        public bool IsOn { get; set; }

        [DataMember(Order = 4)]
        [DefaultValue(100)]
        public uint Brightness { get; set; }

        [DataMember(Order = 5)]
        [DefaultValue("static")]
        public string LogoEffect { get; set; }

        [DataMember(Order = 6)]
        public PluggedInBrightness PluggedInBrightness { get; set; }

        [DataMember(Order = 7)]
        public OnBatteryBrightness OnBatteryBrightness { get; set; }

        [DataMember(Order = 8)]
        public TurnOffOnBatteryLevel TurnOffOnBatteryLevel { get; set; }

        public SystemLighting()
        {
            _feature = new Feature { Name = _name, Id = _id };
            Profile = new Profile();
            IsLinked = false;
            IsOn = true;
            Brightness = 100;
            LogoEffect = "static";
            PluggedInBrightness = new PluggedInBrightness();
            OnBatteryBrightness = new OnBatteryBrightness();
            TurnOffOnBatteryLevel = new TurnOffOnBatteryLevel();
        }

        object ICloneable.Clone() { return Clone(); }

        public SystemLighting Clone() { return this.Copy(); }

        public SystemLighting(SystemLighting other)
        {
            // Reads the Feature property, so a source whose field is null still passes on a
            // Feature with the default name and id.
            _feature = other.Feature;
            Profile = other.Profile;
            IsLinked = other.IsLinked;
            IsOn = other.IsOn;
            Brightness = other.Brightness;
            LogoEffect = other.LogoEffect;
            // These lines assign references. The copy and its source share the same nested
            // objects, so changing one's nested settings shows in the other.
            PluggedInBrightness = other.PluggedInBrightness;
            OnBatteryBrightness = other.OnBatteryBrightness;
            TurnOffOnBatteryLevel = other.TurnOffOnBatteryLevel;
        }

        /// <summary>
        /// Passes straight through to Profile.Device; a null Profile makes both accessors throw.
        /// </summary>
        [XmlIgnore]
        public Device Device
        {
            get { return Profile.Device; }
            set { Profile.Device = value; }
        }

        /// <summary>
        /// An instance made without running a constructor, as data-contract deserialization does,
        /// has a null _feature. Each call then builds a new Feature with the default name and id.
        /// </summary>
        public Feature Feature { get { return _feature ?? new Feature { Name = _name, Id = _id }; } }

        public override int GetHashCode()
        {
            // Every member is hashed in the order Equals compares them; a null nested member,
            // Profile or LogoEffect makes this throw.
            int hash = 19;
            hash = hash * 87 + this.Feature.GetHashCode();
            hash = hash * 87 + this.Profile.GetHashCode();
            hash = hash * 87 + this.IsLinked.GetHashCode();
            hash = hash * 87 + this.IsOn.GetHashCode();
            hash = hash * 87 + this.Brightness.GetHashCode();
            hash = hash * 87 + this.LogoEffect.GetHashCode();
            hash = hash * 87 + this.PluggedInBrightness.GetHashCode();
            hash = hash * 87 + this.OnBatteryBrightness.GetHashCode();
            hash = hash * 87 + this.TurnOffOnBatteryLevel.GetHashCode();
            return hash;
        }

        public override bool Equals(Object obj)
        {
            SystemLighting o = obj as SystemLighting;
            if (o == null)
            {
                return false;
            }

            return Equals(o);
        }

        public bool Equals(SystemLighting other)
        {
            if (other == null)
            {
                return false;
            }

            // Short-circuits on the first differing member; nested settings are compared by their
            // own Equals.
            return
                Feature.Equals(other.Feature)
                && Profile.Equals(other.Profile)
                && IsLinked.Equals(other.IsLinked)
                && IsOn.Equals(other.IsOn)
                && Brightness.Equals(other.Brightness)
                && LogoEffect.Equals(other.LogoEffect)
                && PluggedInBrightness.Equals(other.PluggedInBrightness)
                && OnBatteryBrightness.Equals(other.OnBatteryBrightness)
                && TurnOffOnBatteryLevel.Equals(other.TurnOffOnBatteryLevel);

        }

        public override String ToString()
        {
            // Each nested ToString result already ends with a line break, so they are joined
            // without separators.
            return $@"{Feature}{Environment.NewLine}{Profile}{Environment.NewLine}IsLinked: {IsLinked}{Environment.NewLine}IsOn: {IsOn}{Environment.NewLine}Brightness: {Brightness}{Environment.NewLine}LogoEffect: {LogoEffect}{Environment.NewLine}{PluggedInBrightness.ToString()}{OnBatteryBrightness.ToString()}{TurnOffOnBatteryLevel.ToString()}";
        }
    }
}
