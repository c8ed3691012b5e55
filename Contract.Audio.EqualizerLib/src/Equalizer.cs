/*
 * Models the equalizer feature as a profile with its device, a mode string, a list of custom bands
 * and a list of presets, under a fixed feature name and id. The constructor and the deserializing
 * callback both build the Feature record from the static name and id, because that record is not a
 * data member. Equality compares feature, profile and mode, then both lists element by element in
 * order. The hash mixes the same values with an order-sensitive list hash, so hash and equality
 * stay consistent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Contract.Common;

namespace Contract.Audio.EqualizerLib
{

    [Serializable]
    [DataContract]
    public class Equalizer : IFeature, IEquatable<Equalizer>, ICloneable
    {
        public static readonly string _name = "Equalizer";
        public static readonly Guid   _id   = Guid.Parse("821944F6-A4E0-4769-8E66-29393F223392");

        private Feature _feature;

        /// <summary>
        /// DataContractSerializer does not run constructors, so without this callback _feature
        /// would stay null after reading. It runs before any members are filled.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            _feature = new Feature();
            Feature.Name = _name;
            Feature.Id   = _id;
        }

        public Equalizer()
        {
            _feature = new Feature();
            Feature.Name = _name;
            Feature.Id   = _id;
            Profile      = new Profile();
            Mode         = "";
            CustomBands  = new List<Band>();
            PresetBands = new List<Preset>();
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public Equalizer Clone()
        {
            return this.Copy();
        }

        /// <summary>
        /// The Feature and Profile objects are shared with the source. The lists are new but hold
        /// the same Band and Preset instances, so editing a band through one equalizer shows in the
        /// other.
        /// </summary>
        public Equalizer(Equalizer other)
        {
            _feature    = other.Feature;
            Profile     = other.Profile;
            Mode        = other.Mode;
            CustomBands = new List<Band>(other.CustomBands);
            PresetBands = new List<Preset>(other.PresetBands);
        }

        /// <summary>
        /// XmlIgnore keeps Profile, Device and PresetBands out of XML output. Feature is get-only,
        /// so XML carries only Mode and CustomBands.
        /// </summary>
        [DataMember(Order = 1), XmlIgnore]
        public Profile Profile { get; set; }

        /// <summary>
        /// Reads and writes straight through to Profile, so it throws if Profile is null.
        /// </summary>
        [XmlIgnore]
        public Device Device
        {
            get
            {
                return Profile.Device;
            }
            set
            {
                Profile.Device = value;
            }
        }
            
        public Feature Feature
        {
            get
            {
                return _feature;
            }
        }

        [DataMember(Order = 2), DefaultValue("")]
        public string Mode { get; set; }


        /// <summary>
        /// IsRequired makes data-contract reading fail when this element is absent, rather than
        /// leaving the list null.
        /// </summary>
        [DataMember(Order = 3, IsRequired = true)]
        public List<Band> CustomBands { get; set; }
        
        [DataMember(Order = 4), XmlIgnore]
        public List<Preset> PresetBands { get; set; }

        #region equality
        
        
        public override int GetHashCode()
        {
            unchecked
            {
                const int hashingBase                                   = 19;
                const int hashingMultiplier                             = 87;
                return ((((hashingBase * hashingMultiplier + Feature.GetHashCode()) * hashingMultiplier 
                    + Profile.GetHashCode()) * hashingMultiplier 
                    + Mode.GetHashCode()) * hashingMultiplier 
                    + SequenceHash(CustomBands))*hashingMultiplier 
                    + SequenceHash(PresetBands);

            }
        }

        /// <summary>
        /// Folds the items in order, so reordering them changes the result. Null items count as 0
        /// and an empty list yields 19. Example: a single item hashing to 5 gives 19*87+5 = 1658.
        /// </summary>
        private static int SequenceHash<T>(IEnumerable<T> items)
        {
            unchecked
            {
                var hash = 19;
                foreach (var item in items)
                    hash = hash * 87 + (item == null ? 0 : item.GetHashCode());
                return hash;
            }
        }

        public override bool Equals(object obj)
        {
            var spec = obj as Equalizer;

            if (spec == null)
                return false;

            return Equals(spec);
        }

        public bool Equals(Equalizer other)
        {
            return other != null && Feature.Equals(other.Feature) && Profile.Equals(other.Profile) && Mode.Equals(other.Mode) 
                && CustomBands.SequenceEqual(other.CustomBands) && PresetBands.SequenceEqual(other.PresetBands);
        }

        #endregion

        public override string ToString()
        {
            // Each element's own ToString is used, so every band prints across two lines.
            var customBandsString = string.Join(Environment.NewLine, CustomBands);
            var presetBandsString = string.Join(Environment.NewLine, PresetBands);

            return Feature + Environment.NewLine
                + Profile + Environment.NewLine
                + "Mode: " + Mode + Environment.NewLine
                + "Custom: " + customBandsString + Environment.NewLine
                + "Presets: " + presetBandsString;
        }
        
    }
}
