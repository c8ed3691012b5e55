/*
 * Describes an absent keyboard: identifiers are zero or empty, the name is fixed, and Layout.NONE
 * is both the default and the only supported layout.
 */
using Common.Internal;
using System.Collections.Generic;
using Contract.Common;

namespace Configurator.NoDevice
{
    public class NoDeviceInstance : IDeviceInstance, IKeyboardInstance
    {
        public NoDeviceInstance()
        {
            // Built once and exposed without a setter, so Layout.NONE stays in the list unless a
            // caller edits it.
            this.Supported_Layouts = new List<uint>();
            this.Supported_Layouts.Add(Default_Layout);
        }
        public uint Edition_ID => 0;
        public uint Product_ID => 0;
        public string SKU_ID => string.Empty;
        public uint Vendor_ID => 0;
        public uint Base_Product_ID => 0;
        public string Name => "NoDevice";
        public uint Type => 0;
        public bool IsWireless => false;
        public uint Default_Layout => Layout.NONE;
        public List<uint> Supported_Layouts { get; }
    }
}
