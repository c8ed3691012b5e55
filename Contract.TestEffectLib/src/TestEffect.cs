/*
 * Describes a test effect as a device paired with a region id for data-contract serialization, and
 * gives it value equality, hashing and cloning based on those two members.
 */
using Contract.Common;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Contract.TestEffectLib
{
    [Serializable, DataContract]
    public class TestEffect : IEquatable<TestEffect>, ICloneable
    {
        /// <summary>
        /// The name of the service.
        /// </summary>
        public static readonly string _name = "TestEffect";

        /// <summary>
        /// The Device Type of the service
        /// </summary>
        [XmlIgnore]
        [DataMember(Order = 1, IsRequired = true)]
        public Device Device { get; set; }

        /// <summary>
        /// Optional in the contract; the constructor sets 0 so a new instance matches the declared
        /// default.
        /// </summary>
        [DataMember(Order = 2, IsRequired = false), System.ComponentModel.DefaultValue(0)]
        public UInt32 RegionId { get; set; }

        public TestEffect()
        {
            RegionId = 0;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public TestEffect Clone()
        {
            return this.Copy();
        }

        public override int GetHashCode()
        {
            // Mixes the device hash and region id with seed 19 and multiplier 87; unchecked lets
            // the inner product wrap rather than throw.
            return unchecked(19 * 87 + Device.GetHashCode()) * 87 + RegionId.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var item = obj as TestEffect;
            if (item == null)
                return false;

            return Equals(item);
        }

        public bool Equals(TestEffect other)
        {
            if (other == null)
                return false;

            // Uses the same two members as the hash, so equal effects hash alike.
            return (Device.Equals(other.Device) && RegionId.Equals(other.RegionId));
        }

        public override string ToString()
        {
            // Each member is followed by a newline.
            return Device + Environment.NewLine + RegionId + Environment.NewLine;
        }
    }
}
