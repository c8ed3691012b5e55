/*
 * Holds one equalizer band as a frequency and decibel pair, with copy, value equality and text
 * output. Equality and hashing both use exactly these two integers, so equal bands hash alike and
 * can be compared element by element inside the equalizer and preset lists.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Contract.Audio.EqualizerLib
{
    [Serializable]
    [DataContract]
    public class Band : IEquatable<Band>, ICloneable
    {
        public Band()
        {
            Frequency = 0;
            Decibel   = 0;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public Band Clone()
        {
            return this.Copy();
        }

        /// <summary>
        /// Copies the two integers field by field, and a null argument throws on the first read.
        /// </summary>
        public Band(Band other)
        {
            Frequency = other.Frequency;
            Decibel   = other.Decibel;
        }

        /// <summary>
        /// DefaultValue lets XmlSerializer omit a zero value, and the parameterless constructor's
        /// explicit zero keeps the two in step.
        /// </summary>
        [DataMember(Order = 1), DefaultValue(0)]
        public int Frequency { get; set; }

        [DataMember(Order = 2), DefaultValue(0)]
        public int Decibel { get; set; }

        #region equality

        public override int GetHashCode()
        {
            unchecked
            {
                const int hashingBase                                   = 19;
                const int hashingMultiplier                             = 87;

                // Example: frequency 100 and decibel 3 give (19*87+100)*87+3 = 1753*87+3 = 152514,
                // and unchecked lets large values wrap instead of throwing.
                return (hashingBase * hashingMultiplier + Frequency.GetHashCode()) * hashingMultiplier + Decibel.GetHashCode();
            }
        }

        public override bool Equals(object obj)
        {
            var spec = obj as Band;

            if (spec == null)
                return false;

            return Equals(spec);
        }

        public bool Equals(Band other)
        {
            if (other != null)
            {
                return Frequency.Equals(other.Frequency) && Decibel.Equals(other.Decibel);
            }
            return false;
        }

        #endregion

        public override string ToString()
        {
            return "Frequency: " + Frequency + Environment.NewLine
                 + "Decibel: "   + Decibel;

        }
    }
}
