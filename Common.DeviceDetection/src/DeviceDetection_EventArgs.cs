/*
 * Carries the Device for the added, loading, loaded and removed stages; the Device cannot be
 * replaced after construction.
 */
namespace Common.DeviceDetection
{
    using Contract.Common;
    using System;

    public class DeviceDetection_EventArgs : EventArgs
    {
        public Device Device { get; private set; }

        public DeviceDetection_EventArgs(Device device)
        {
            Device = device;
        }
    }
}
