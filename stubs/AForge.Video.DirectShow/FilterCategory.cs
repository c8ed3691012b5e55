// Stand-in for AForge.Video.DirectShow.FilterCategory (AForge.NET, not served by the registry):
// the DirectShow filter category ids.
using System;

namespace AForge.Video.DirectShow
{
    public static class FilterCategory
    {
        /// <summary>CLSID_AudioInputDeviceCategory.</summary>
        public static readonly Guid AudioInputDevice = new Guid(0x33D9A762, 0x90C8, 0x11D0, 0xBD, 0x43, 0x00, 0xA0, 0xC9, 0x11, 0xCE, 0x86);

        /// <summary>CLSID_VideoInputDeviceCategory.</summary>
        public static readonly Guid VideoInputDevice = new Guid(0x860BB310, 0x5D01, 0x11D0, 0xBD, 0x3B, 0x00, 0xA0, 0xC9, 0x11, 0xCE, 0x86);

        /// <summary>CLSID_VideoCompressorCategory.</summary>
        public static readonly Guid VideoCompressorCategory = new Guid(0x33D9A760, 0x90C8, 0x11D0, 0xBD, 0x43, 0x00, 0xA0, 0xC9, 0x11, 0xCE, 0x86);

        /// <summary>CLSID_AudioCompressorCategory.</summary>
        public static readonly Guid AudioCompressorCategory = new Guid(0x33D9A761, 0x90C8, 0x11D0, 0xBD, 0x43, 0x00, 0xA0, 0xC9, 0x11, 0xCE, 0x86);
    }
}
