using System;
using System.Runtime.Serialization;

namespace Contract.Common
{
    /// <summary>
    /// An RGB colour, one byte per channel.
    /// </summary>
    [Serializable, DataContract]
    public class RzColor : IEquatable<RzColor>
    {
        [DataMember(Order = 1)]
        public byte Red { get; set; }

        [DataMember(Order = 2)]
        public byte Green { get; set; }

        [DataMember(Order = 3)]
        public byte Blue { get; set; }

        /// <summary>Opacity as the UI's colours carry it (255 opaque); the service ignores it.</summary>
        [DataMember(Order = 4)]
        public byte Alpha { get; set; }

        /// <summary>No colour at all (shown transparent), as the UI's effect colours mark it.</summary>
        [DataMember(Order = 5)]
        public bool IsBlank { get; set; }

        /// <summary>
        /// True when any channel is set; a fresh RzColor (all zero) is left out of stored XML.
        /// </summary>
        public bool HasValue()
        {
            return Red != 0 || Green != 0 || Blue != 0;
        }

        public override int GetHashCode()
        {
            return (Red << 16) | (Green << 8) | Blue;
        }

        public override bool Equals(object obj) { return Equals(obj as RzColor); }

        public bool Equals(RzColor other)
        {
            return other != null && Red == other.Red && Green == other.Green && Blue == other.Blue;
        }

        public override string ToString()
        {
            return "R: " + Red + " G: " + Green + " B: " + Blue;
        }
    }
}
