/*
 * Describes the wired Charlotte keyboard with fixed identity values and builds its layout list
 * once per instance.
 */
using Common.Internal;
using Contract.Common;
using System.Collections.Generic;

namespace Configurator.Charlotte
{
    public class CharlotteDeviceInstance : IDeviceInstance, IKeyboardInstance
    {
        public CharlotteDeviceInstance()
        {
            // The layouts that supported by the device (hardware properties)
            Supported_Layouts = new List<uint>();
            // Default_Layout is a constant getter, so it can be read here; the list starts with it
            // and holds nine entries in total.
            Supported_Layouts.Add(Default_Layout);
            Supported_Layouts.Add(Layout.UNITEDKINGDOM);
            Supported_Layouts.Add(Layout.FRENCH);
            Supported_Layouts.Add(Layout.GERMAN);
            Supported_Layouts.Add(Layout.NORDIC);
            Supported_Layouts.Add(Layout.TRADITIONALCHINESE);
            Supported_Layouts.Add(Layout.JAPANESE);
            Supported_Layouts.Add(Layout.RUSSIAN);
            Supported_Layouts.Add(Layout.KOREAN);
        }

        public uint Edition_ID { get { return 0; } }
        /// <summary>
        /// CharlotteFeatureImpl matches connected devices by this value on display changes, and on
        /// mapping updates whose handle is 0 or matches no device.
        /// </summary>
        public uint Product_ID { get { return 0x233; } }
        public string SKU_ID { get { return string.Empty; } }
        public uint Vendor_ID { get { return Constants.IXTELIN_VID; } }

        public uint Base_Product_ID { get { return 0; } }
        public string Name { get { return "Ixtelin Blade"; } }
        public uint Type { get { return 2; } }
        public bool IsWireless { get { return false; } }
        public uint Default_Layout { get { return Layout.ENGLISH; } }
        public List<uint> Supported_Layouts { get; }
    }
}
