/*
 * Holds the Auto and FanRPM pair that PerformanceMode keeps in its ProductivitySetting member. Its
 * defaults, 1 and 4300, equal those of BalancedSetting, and so does its hash for equal values, but
 * Equals still tells the two classes apart through the type cast.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Contract.System.PerformanceModeLib
{
	[Serializable]
    [DataContract]
    public class ProductivitySetting : IEquatable<ProductivitySetting>, ICloneable
    {
        /// <summary>
        /// XmlSerializer omits a value equal to its DefaultValue when writing and relies on the
        /// constructor to restore it, so the attribute and the constructor must agree.
        /// </summary>
        [DataMember(Order = 1)]
        [DefaultValue(1)]
        public uint Auto { get; set; }

        [DataMember(Order = 2)]
        [DefaultValue(4300)]
        public uint FanRPM { get; set; }

		object ICloneable.Clone() => this.Clone();
		public ProductivitySetting Clone() => this.Copy();

		public ProductivitySetting()
        {
            Auto = 1;
            FanRPM = 4300;
        }

        public ProductivitySetting(ProductivitySetting other)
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

        public override bool Equals(object obj) => Equals(obj as ProductivitySetting);

        public bool Equals(ProductivitySetting other) =>
            other != null
            && Auto.Equals(other.Auto)
            && FanRPM.Equals(other.FanRPM);

        public override string ToString() =>
            $"ProductivitySetting Auto: {Auto}{Environment.NewLine}" +
            $"ProductivitySetting FanRPM: {FanRPM}{Environment.NewLine}";
	}
}
