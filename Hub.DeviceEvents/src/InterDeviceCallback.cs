/*
 * Forwards two kinds of inter-device notice unchanged. InterDevice passes a handle and GUID to
 * InterDeviceEvent, and InterDeviceDPI passes a pid, an InterDeviceType and x/y values to
 * InterDeviceDPIEvent.
 */
using System;
using Common.DeviceCallbacks;
using Common.Internal;
using Contract.MappingsLib;

namespace Hub.DeviceEvents
{
    public class InterDeviceCallback : IInterDeviceCallback
    {
        public event OnInterDevice InterDeviceEvent;
        public event OnInterDeviceDPI InterDeviceDPIEvent;
        
        public void InterDevice(long handle, Guid guid)
        {
            InterDeviceEvent?.Invoke(handle, guid);
        }

        public void InterDeviceDPI(uint pid, InterDeviceType type, uint x, uint y)
        {
            InterDeviceDPIEvent?.Invoke(pid, type, x, y);
        }
    }
}
