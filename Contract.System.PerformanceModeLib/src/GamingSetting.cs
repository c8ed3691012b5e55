/*
 * Holds the Auto and FanRPM pair that PerformanceMode keeps in its GamingSetting member, with the
 * same shape as the other setting classes but a FanRPM default of 4700. Equality and hashing
 * compare both values.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Contract.System.PerformanceModeLib
{
    [Serializable]
    [DataContract]
    public class GamingSetting : IEquatable<GamingSetting>, ICloneable
    {
        [DataMember(Order = 1)]
        [DefaultValue(1)]
        public uint Auto { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(4700)]
        public uint FanRPM { get; set; }

		object ICloneable.Clone() => this.Clone();
		public GamingSetting Clone() => this.Copy();

		public GamingSetting()
        {
            Auto = 1;
            FanRPM = 4700;
        }

        /// <summary>
        /// Copies both values; a null argument throws when its Auto is read.
        /// </summary>
        public GamingSetting(GamingSetting other)
        {
            Auto = other.Auto;
            FanRPM = other.FanRPM;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = 19 * 87 + Auto.GetHashCode();
                hashCode = hashCode * 87 + FanRPM.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// An object of another setting class becomes null under the cast, so it never equals this
        /// one even when its values match.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as GamingSetting);

        public bool Equals(GamingSetting other) =>
            other != null
            && Auto.Equals(other.Auto)
            && FanRPM.Equals(other.FanRPM);

        public override string ToString() =>
            $"GamingSetting Auto: {Auto}{Environment.NewLine}" +
            $"GamingSetting FanRPM: {FanRPM}{Environment.NewLine}";
	}
}
