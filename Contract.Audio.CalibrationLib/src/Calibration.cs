/*
 * Holds one audio calibration as a feature: a profile, an ordered list of speakers and five
 * integer gain settings, serialized by data contract with the profile kept out of XML. A readonly
 * feature record, filled by the parameterless constructor, carries the fixed name and id.
 * Equality, hashing and the text form each combine the feature, the profile, the speakers in list
 * order and the gains, so two calibrations match only when every part matches in the same order.
 */
namespace Contract.Audio.CalibrationLib
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using Contract.Common;

    [Serializable]
    [DataContract]
    public class Calibration : IFeature, IEquatable<Calibration>, ICloneable
    {
        /// <summary>
        /// Fixed name and id written into the feature of every calibration built by the
        /// parameterless constructor.
        /// </summary>
        public static readonly string _name = "Calibration";
        public static readonly Guid _id = Guid.Parse("52C33481-B733-490F-95B1-1B767F5E01F5");

        #region properties
        [DataMember(Order = 1), XmlIgnore]
        public Profile Profile { get; set; }

        [DataMember(Order = 2, IsRequired = true)]
        public List<Speaker> Speakers { get; set; }

        [DataMember(Order = 3), DefaultValue(0)]
        public int FrontGain { get; set; }

        [DataMember(Order = 4), DefaultValue(0)]
        public int LeftGain { get; set; }

        [DataMember(Order = 5), DefaultValue(0)]
        public int RightGain { get; set; }

        [DataMember(Order = 6), DefaultValue(0)]
        public int RearGain { get; set; }

        [DataMember(Order = 6), DefaultValue(0)]
        public int SubwooferGain { get; set; }		
        #endregion

        private readonly Feature _feature;

        #region constructors
		/// <summary>
		/// The feature field is assigned first because the next two lines write through the Feature
		/// getter; every gain starts at zero to agree with its DefaultValue attribute.
		/// </summary>
		public Calibration()
        {
            _feature = new Feature();
            Feature.Name = _name;
            Feature.Id = _id;
            Profile = new Profile();
            Speakers = new List<Speaker>();
            FrontGain = 0;
            LeftGain = 0;
            RightGain = 0;
            RearGain = 0;
            SubwooferGain = 0;
        }
        /// <summary>
        /// Copies each member from another calibration, which must not be null; the speaker list is
        /// a new list holding the same speaker objects, so adding or removing speakers on the copy
        /// leaves the source list unchanged.
        /// </summary>
        public Calibration(Calibration other)
        {
            _feature = other.Feature;
            Profile = other.Profile;
            Speakers = new List<Speaker>(other.Speakers);
            FrontGain = other.FrontGain;
            LeftGain = other.LeftGain;
            RightGain = other.RightGain;
            RearGain = other.RearGain;
            SubwooferGain = other.SubwooferGain;
        }
        object ICloneable.Clone()
        {
            return Clone();
        }
        public Calibration Clone()
        {
            return this.Copy();
        }
        #endregion

        #region settings

        /// <summary>
        /// Reads and writes the device stored on the profile, so Profile must be set before either
        /// accessor runs; like Profile, it is left out of XML serialization.
        /// </summary>
        [XmlIgnore]
        public Device Device
        {
            get { return Profile.Device; }
            set { Profile.Device = value; }
        }
        public Feature Feature { get { return _feature; } }

        #endregion

        public override int GetHashCode()
        {
            // Starts at 19 and, for each part, multiplies by 87 and adds that part's hash,
            // wrapping on overflow. Speakers are mixed in list order with null entries counted as
            // zero, so swapping two speakers usually changes the result, in line with the
            // order-sensitive comparison in Equals.
            unchecked
            {
                int hash = 19;
                hash = hash * 87 + Feature.GetHashCode();
                hash = hash * 87 + Profile.GetHashCode();
                Speakers.ForEach(speaker => hash = hash * 87 + (speaker == null ? 0 : speaker.GetHashCode()));
                hash = hash * 87 + FrontGain.GetHashCode();			
				hash = hash * 87 + LeftGain.GetHashCode();
				hash = hash * 87 + RightGain.GetHashCode();
				hash = hash * 87 + RearGain.GetHashCode();
				hash = hash * 87 + SubwooferGain.GetHashCode();
                return hash;
            }
        }
        public override bool Equals(object obj)
        {
            // The as cast yields null both for null and for objects of another type, and both
            // count as unequal; calibrations go on to the typed overload.
            var other = obj as Calibration;
            if (other == null) return false;
            return Equals(other);
        }
        public bool Equals(Calibration other)
        {
            if (other == null) return false;
            if (!Feature.Equals(other.Feature)) return false;
            if (!Profile.Equals(other.Profile)) return false;
            // Speakers must match element by element in the same order, using Speaker.Equals, and
            // the two lists must have the same length.
            if (!Speakers.SequenceEqual(other.Speakers)) return false;
            if (!FrontGain.Equals(other.FrontGain)) return false;			
			if (!LeftGain.Equals(other.LeftGain)) return false;
			if (!RightGain.Equals(other.RightGain)) return false;
			if (!RearGain.Equals(other.RearGain)) return false;
			if (!SubwooferGain.Equals(other.SubwooferGain)) return false;
            return true;
        }
        public override string ToString()
        {
            // Each speaker prints its own multi-line text, so speakers are separated only by line
            // breaks.
            var speakers = String.Join(Environment.NewLine, Speakers);
            return Feature
                   + Environment.NewLine + Profile
                   + Environment.NewLine + "Speakers: " + speakers
				   + Environment.NewLine + "FrontGain: " + FrontGain
				   + Environment.NewLine + "FrontGain: " + FrontGain
				   + Environment.NewLine + "LeftGain: " + LeftGain
				   + Environment.NewLine + "RightGain: " + RightGain
				   + Environment.NewLine + "RearGain: " + RearGain
				   + Environment.NewLine + "SubwooferGain: " + SubwooferGain;			
        }
    }
}
