/*
 * Relays inter-device DPI changes and stage switches, each to one event. Unlike
 * DPICallback.DPIStageSwitch, InterDeviceDPIStageSwitch passes the stage index through unchanged,
 * with no shift by one and no floor at zero.
 */
using Hub.DeviceEvents;
using Common.DeviceCallbacks;
using Common.Internal;
using Contract.MappingsLib;

namespace Hub.DeviceEvents
{
    public class InterDeviceDPICallback : IInterDeviceDPICallback
    {
        public event OnInterDeviceDPIChange InterDeviceDPIChangeEvent;
        public event OnInterDeviceDPIStageSwitch InterDeviceDPIStageSwitchEvent;

        public void InterDeviceDPIChange(long handle, uint x, uint y)
        {
            InterDeviceDPIChangeEvent?.Invoke(handle, x, y);
        }

        public void InterDeviceDPIStageSwitch(long handle, int index, uint x, uint y)
        {
            InterDeviceDPIStageSwitchEvent?.Invoke(handle, index, x, y);
        }
    }
}
