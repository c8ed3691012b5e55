using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.SystemLighting
{
    /// <summary>
    /// The controls here call ConvertDevice on the current device: the Contract.Common.Device form
    /// of a DeviceInfo that requests to the service carry and device events are compared with.
    /// It is UtilityFunctions.ConvertDevice written as a call on the device.
    /// </summary>
    internal static class DeviceInfoExtensions
    {
        internal static Contract.Common.Device ConvertDevice(this DeviceInfo device)
        {
            return UtilityFunctions.ConvertDevice(device);
        }
    }
}
