/*
 * Bundles one feature's state: its Profile, the selected PerformanceModeType and one setting
 * object for each of the balanced, ultrabook, productivity and gaming modes. Its Feature carries
 * the fixed name and id below and is not serialized. It is built in the constructor and again in
 * OnDeserializing, because data contract deserialization skips constructors. Equals, GetHashCode
 * and ToString walk the same seven parts in the same order, so each part must be non-null when
 * they are called.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Contract.Common;

namespace Contract.System.PerformanceModeLib
{

    [Serializable]
    [DataContract]
    public class PerformanceMode: IFeature, IEquatable<PerformanceMode>, ICloneable
    {
        /// <summary>
        /// Written into every Feature this class builds, so all instances report the same Name and
        /// Id.
        /// </summary>
        public static readonly string _name = "PerformanceMode";
        public static readonly Guid _id = Guid.Parse("0B3325B5-3F0C-4D5D-9450-227420101D5D");
        private Feature _feature;

        [DataMember(Order = 1)]
		[XmlIgnore]        
        public Profile Profile { get; set; }

        /// <summary>
        /// DefaultValue matches the constructor. XmlSerializer leaves out a Mode equal to
        /// Gaming_Opt when writing and gets it back from the constructor when reading.
        /// </summary>
        [DataMember(Order = 2)]
		[DefaultValue(PerformanceModeType.Gaming_Opt)]
		public PerformanceModeType Mode { get; set; }

        [DataMember(Order = 3)]
        public BalancedSetting BalancedSetting { get; set; }

        [DataMember(Order = 4)]
        public UltrabookSetting UltrabookSetting { get; set; }

        [DataMember(Order = 5)]
        public ProductivitySetting ProductivitySetting { get; set; }

        [DataMember(Order = 6)]
        public GamingSetting GamingSetting { get; set; }

        public PerformanceMode()
        {
            // _feature is set only here, in the copy constructor or before deserialization; Name
            // and Id are written through the Feature getter.
            _feature = new Feature();
            Feature.Name = _name;
            Feature.Id = _id;
            Profile = new Profile();
            Mode = PerformanceModeType.Gaming_Opt;
            BalancedSetting = new BalancedSetting();
            UltrabookSetting = new UltrabookSetting();
            ProductivitySetting = new ProductivitySetting();
            GamingSetting = new GamingSetting();
        }

		object ICloneable.Clone() => this.Clone();
		public PerformanceMode Clone() => this.Copy();

		/// <summary>
		/// Only references are taken, so the copy shares the four setting objects with the source.
		/// Changing a FanRPM through one shows in the other.
		/// </summary>
		public PerformanceMode(PerformanceMode other)
        {
            _feature = other.Feature;
            Profile = other.Profile;
            Mode = other.Mode;
            BalancedSetting = other.BalancedSetting;
            UltrabookSetting = other.UltrabookSetting;
            ProductivitySetting = other.ProductivitySetting;
            GamingSetting = other.GamingSetting;
        }

        /// <summary>
        /// Passes straight through to Profile, so it fails while Profile is null, and it is kept
        /// out of XML just as Profile is.
        /// </summary>
        [XmlIgnore]
        public Device Device
        {
            get { return Profile.Device; }
            set { Profile.Device = value; }
        }

        public Feature Feature => _feature;

        /// <summary>
        /// Without this step, a deserialized object would have a null Feature, and Equals,
        /// GetHashCode and ToString would throw on their first step.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            _feature = new Feature();
            Feature.Name = _name;
            Feature.Id = _id;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = 19 * 87 + Feature.GetHashCode();
                hashCode = hashCode * 87 + Profile.GetHashCode();
                hashCode = hashCode * 87 + Mode.GetHashCode();
                hashCode = hashCode * 87 + BalancedSetting.GetHashCode();
                hashCode = hashCode * 87 + UltrabookSetting.GetHashCode();
                hashCode = hashCode * 87 + ProductivitySetting.GetHashCode();
                hashCode = hashCode * 87 + GamingSetting.GetHashCode();

                return hashCode;
            }
        }

        public override bool Equals(object obj) => Equals(obj as PerformanceMode);

        public bool Equals(PerformanceMode other)
        {
            return other != null
                    && Feature.Equals(other.Feature)
                    && Profile.Equals(other.Profile)
                    && Mode.Equals(other.Mode)
                    && BalancedSetting.Equals(other.BalancedSetting)
                    && UltrabookSetting.Equals(other.UltrabookSetting)
                    && ProductivitySetting.Equals(other.ProductivitySetting)
                    && GamingSetting.Equals(other.GamingSetting);
        }

        /// <summary>
        /// Each setting's ToString already ends in a newline, so a newline is added here only after
        /// Feature, Profile and Mode.
        /// </summary>
        public override string ToString() =>
           $"{Feature}{Environment.NewLine}" +
           $"{Profile}{Environment.NewLine}" +
           $"Mode: {Mode}{Environment.NewLine}" +
           $"{BalancedSetting.ToString()}" +
           $"{UltrabookSetting.ToString()}" +
           $"{ProductivitySetting.ToString()}" +
           $"{GamingSetting.ToString()}";
	}
}
