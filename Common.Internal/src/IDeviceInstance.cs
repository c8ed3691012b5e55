/*
 * Read-only description of a device: its name, numeric product, type, edition, vendor and
 * base-product ids, SKU string and wireless flag.
 */
using System;

namespace Common.Internal
{
    public interface IDeviceInstance
    {
        string Name { get; }
        uint Product_ID { get; }
        uint Type { get; }
        uint Edition_ID { get; }
        uint Vendor_ID { get; }
        string SKU_ID { get; }
        uint Base_Product_ID { get; }
        bool IsWireless { get; }
    }
}
