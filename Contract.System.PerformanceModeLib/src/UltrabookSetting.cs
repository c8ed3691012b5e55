/*
 * Holds the Auto and FanRPM pair that PerformanceMode keeps in its UltrabookSetting member,
 * defaulting to 1 and 3100. The copy constructor, equality, hashing and ToString each handle both
 * values.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Contract.System.PerformanceModeLib
{
	[Serializable]
	[DataContract]
    public class UltrabookSetting : IEquatable<UltrabookSetting>, ICloneable
    {
        [DataMember(Order = 1)]
        [DefaultValue(1)]
        public uint Auto { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(3100)]
        public uint FanRPM { get; set; }

		object ICloneable.Clone() => this.Clone();
		public UltrabookSetting Clone() => this.Copy();

		public UltrabookSetting()
        {
            Auto = 1;
            FanRPM = 3100;
        }

        public UltrabookSetting(UltrabookSetting other)
        {
            Auto = other.Auto;
            FanRPM = other.FanRPM;
        }

        /// <summary>
        /// unchecked lets the multiply wrap instead of throwing. The defaults give 1654*87+3100 =
        /// 146998, and a FanRPM above int.MaxValue hashes as a negative int.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = 19 * 87 + Auto.GetHashCode();
                hashCode = hashCode * 87 + FanRPM.GetHashCode();
                return hashCode;
            }
        }

        public override bool Equals(object obj) => Equals(obj as UltrabookSetting);

        public bool Equals(UltrabookSetting other) =>
            other != null
            && Auto.Equals(other.Auto)
            && FanRPM.Equals(other.FanRPM);

        /// <summary>
        /// Writes two lines, each ending in a newline and labelled with the class name, so they
        /// stay apart inside PerformanceMode's output.
        /// </summary>
        public override string ToString() =>
            $"UltrabookSetting Auto: {Auto}{Environment.NewLine}" +
            $"UltrabookSetting FanRPM: {FanRPM}{Environment.NewLine}";
	}
}
