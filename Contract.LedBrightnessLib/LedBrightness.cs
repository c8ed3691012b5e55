using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Contract.Common;

namespace Contract.LedBrightnessLib
{
    /// <summary>
    /// The LED brightness of a device's profile: State says whether the LEDs are on, Brightness
    /// is the level to use while they are. A State of Off means brightness 0 whatever Brightness
    /// holds (023 LightingStateResolver). Same shape as LedBrightnessWireless and
    /// LedBrightnessRegion.
    /// </summary>
    [Serializable]
    [DataContract]
    public class LedBrightness : IFeature, IEquatable<LedBrightness>, ICloneable
    {
        public static readonly string _name = "LedBrightness";
        public static readonly Guid _id = Guid.Parse("833DE42C-A1D2-4ADC-9F37-5419E957CD34");

        /// <summary>
        /// The values carried in State.
        /// </summary>
        [DataContract]
        public enum BrightnessState : uint
        {
            [EnumMember]
            Off = 0,
            [EnumMember]
            On = 1,
        }

        private readonly Feature _feature;

        public LedBrightness()
        {
            _feature = new Feature();
            Feature.Name = _name;
            Feature.Id = _id;
            Profile = new Profile();
            State = (uint)BrightnessState.Off;
            Brightness = 0;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public LedBrightness Clone()
        {
            return this.Copy();
        }

        /// <summary>
        /// The device this feature belongs to, read and written through Profile.
        /// </summary>
        [XmlIgnore]
        public Device Device
        {
            get { return Profile.Device; }
            set { Profile.Device = value; }
        }

        [DataMember(Order = 1)]
        [XmlIgnore]
        public Profile Profile { get; set; }

        public Feature Feature
        {
            get { return _feature ?? new Feature { Name = _name, Id = _id }; }
        }

        [DataMember(Order = 2)]
        [DefaultValue(0)]
        public uint State { get; set; }

        [DataMember(Order = 3)]
        [DefaultValue(0)]
        public uint Brightness { get; set; }

        public override int GetHashCode()
        {
            unchecked
            {
                var result = 19;
                result = result * 87 + Feature.GetHashCode();
                result = result * 87 + Profile.GetHashCode();
                result = result * 87 + State.GetHashCode();
                result = result * 87 + Brightness.GetHashCode();
                return result;
            }
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as LedBrightness);
        }

        public bool Equals(LedBrightness other)
        {
            return other != null &&
                Feature.Equals(other.Feature) &&
                Equals(Profile, other.Profile) &&
                State.Equals(other.State) &&
                Brightness.Equals(other.Brightness);
        }

        public override string ToString()
        {
            return Feature + Environment.NewLine +
                Profile + Environment.NewLine +
                "State: " + State + Environment.NewLine +
                "Brightness: " + Brightness;
        }
    }
}
