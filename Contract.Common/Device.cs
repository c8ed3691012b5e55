/*
 * Describes a connected device exchanged between the service and its clients, and implements
 * IDevice for the older API. Identity is the nine fields compared in Equals. RegionId and
 * Firmware_Version are carried along but affect neither equality nor hashing. Clone goes through
 * the copy constructor, which copies every field; because each member is a value type or an
 * immutable string, the clone shares nothing mutable with the source.
 */
using System;
using System.Runtime.Serialization;

namespace Contract.Common
{
    /// <summary>
    /// A connected device as the service and its clients exchange it. Two devices are equal when
    /// every identity field matches.
    /// </summary>
    [Serializable, DataContract]
    public class Device : IDevice, IEquatable<Device>, ICloneable
    {
        /// <summary>
        /// Handle is compared in Equals and hashed, so two records for the same product with
        /// different handles count as different devices.
        /// </summary>
        [DataMember(Order = 1)]
        public long Handle { get; set; }

        [DataMember(Order = 2)]
        public string Name { get; set; }

        [DataMember(Order = 3)]
        public uint Type { get; set; }

        [DataMember(Order = 4)]
        public uint Vendor_ID { get; set; }

        [DataMember(Order = 5)]
        public uint Product_ID { get; set; }

        [DataMember(Order = 6)]
        public uint Edition_ID { get; set; }

        [DataMember(Order = 7)]
        public string SKU_ID { get; set; }

        [DataMember(Order = 8)]
        public string Serial_Number { get; set; }

        /// <summary>
        /// Holds one of the ids from the Layout class, and it counts toward equality.
        /// </summary>
        [DataMember(Order = 9)]
        public uint Layout { get; set; }

        /// <summary>
        /// The lighting region of the device meant (0 = the first or only one), e.g. the region a
        /// test effect blinks (130 puttesteffect); not part of the device's identity.
        /// </summary>
        [DataMember(Order = 10)]
        public uint RegionId { get; set; }

        /// <summary>The device's firmware version as text, e.g. "1.02.00" (shown by the UI).</summary>
        [DataMember(Order = 11)]
        public string Firmware_Version { get; set; }

        /// <summary>
        /// Numeric fields keep 0 and Firmware_Version stays null; only the three identity strings
        /// start empty.
        /// </summary>
        public Device()
        {
            Name = string.Empty;
            SKU_ID = string.Empty;
            Serial_Number = string.Empty;
        }

        /// <summary>
        /// other must not be null. Every field is copied, including RegionId and Firmware_Version,
        /// even though Equals ignores those two.
        /// </summary>
        public Device(Device other)
        {
            Handle = other.Handle;
            Name = other.Name;
            Type = other.Type;
            Vendor_ID = other.Vendor_ID;
            Product_ID = other.Product_ID;
            Edition_ID = other.Edition_ID;
            SKU_ID = other.SKU_ID;
            Serial_Number = other.Serial_Number;
            Layout = other.Layout;
            RegionId = other.RegionId;
            Firmware_Version = other.Firmware_Version;
        }

        object ICloneable.Clone() { return Clone(); }

        public Device Clone() { return new Device(this); }

        /// <summary>
        /// Hashes only Handle, Product_ID, Edition_ID and Vendor_ID. Equals also checks all four,
        /// so equal devices always hash alike. Devices that differ only in Name, Serial_Number or
        /// another compared field share a hash but stay unequal.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 19;
                hash = hash * 87 + Handle.GetHashCode();
                hash = hash * 87 + Product_ID.GetHashCode();
                hash = hash * 87 + Edition_ID.GetHashCode();
                hash = hash * 87 + Vendor_ID.GetHashCode();
                return hash;
            }
        }

        public override bool Equals(object obj) { return Equals(obj as Device); }

        /// <summary>
        /// RegionId and Firmware_Version are left out, so the same device addressed at region 0 or
        /// at region 2 compares equal.
        /// </summary>
        public bool Equals(Device other)
        {
            return other != null &&
                Handle == other.Handle &&
                Name == other.Name &&
                Type == other.Type &&
                Vendor_ID == other.Vendor_ID &&
                Product_ID == other.Product_ID &&
                Edition_ID == other.Edition_ID &&
                SKU_ID == other.SKU_ID &&
                Serial_Number == other.Serial_Number &&
                Layout == other.Layout;
        }

        /// <summary>
        /// Serial_Number, RegionId and Firmware_Version are not printed.
        /// </summary>
        public override string ToString()
        {
            return "Device: " + Name + " Handle: " + Handle +
                " VID: " + Vendor_ID + " PID: " + Product_ID + " EID: " + Edition_ID +
                " Type: " + Type + " SKU: " + SKU_ID + " Layout: " + Layout;
        }
    }
}
