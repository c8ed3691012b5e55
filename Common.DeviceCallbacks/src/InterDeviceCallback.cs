/*
 * Declares inter-device notifications: one keyed by device handle and GUID, the other by an
 * unsigned pid, an InterDeviceType and x and y values.
 */
using System;
using Contract.MappingsLib;

namespace Common.DeviceCallbacks
{
    public delegate void OnInterDevice(long handle, Guid guid);
    public delegate void OnInterDeviceDPI(uint pid, InterDeviceType type, uint x, uint y);

    public interface IInterDeviceCallback
    {
        event OnInterDevice InterDeviceEvent;
        event OnInterDeviceDPI InterDeviceDPIEvent;
        void InterDevice(long handle, Guid guid);
        void InterDeviceDPI(uint pid, InterDeviceType type, uint x, uint y);
    }
}
