/*
 * Holds a named equalizer preset as a mode string and an ordered list of bands, with copy, value
 * equality and text output. Equals and GetHashCode both walk the bands in order, so two presets
 * match only when their bands match position by position.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace Contract.Audio.EqualizerLib
{
    [Serializable]
    [DataContract]
    public class Preset : IEquatable<Preset>, ICloneable
    {
        public Preset()
        {
            Mode = "";
            Bands = new List<Band>();
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public Preset Clone()
        {
            return this.Copy();
        }

        /// <summary>
        /// The list is new, but its Band instances are shared with the source.
        /// </summary>
        public Preset(Preset other)
        {
            Mode  = other.Mode;
            Bands = new List<Band>(other.Bands);
        }

        [DataMember(Order = 1), DefaultValue("")]
        public string Mode { get; set; }

        [DataMember(Order = 2, IsRequired = true)]
        public List<Band> Bands { get; set; }

        #region equality

        public override int GetHashCode()
        {
            unchecked
            {
                const int hashingBase                                   = 19;
                const int hashingMultiplier                             = 87;

                // The band fold starts at 0, so an empty list adds nothing: with mode hash m the
                // result is (1653+m)*87. Bands [x, y] fold to hash(x)*87+hash(y), so their order
                // matters.
                return (hashingBase * hashingMultiplier + Mode.GetHashCode()) * hashingMultiplier
                     + Bands.Aggregate(0, (h, b) => h * hashingMultiplier + (b == null ? 0 : b.GetHashCode()));
            }
        }

        public override bool Equals(object obj)
        {
            var spec = obj as Preset;

            if (spec == null)
                return false;

            return Equals(spec);
        }

        public bool Equals(Preset other)
        {
            return other != null && Mode.Equals(other.Mode) && Bands.SequenceEqual(other.Bands);
        }

        #endregion

        public override string ToString()
        {
            var bandString = string.Join(Environment.NewLine, Bands);

            return "Mode: " + Mode + Environment.NewLine
                 + "Bands: " + bandString;
        }
    }
}
