/*
 * Relays a power state change for a device handle to PowerStateChangedEvent and then
 * PowerStateChangedEventSR, skipping either one that has no subscribers.
 */
using Common.DeviceCallbacks;

namespace Hub.DeviceEvents
{
    public class PowerManagementCallback : IPowerManagementCallback
    {
        public event OnPowerStateChanged PowerStateChangedEvent;
        public event OnPowerStateChangedSR PowerStateChangedEventSR;

        public void PowerStateChanged(long handle, bool state)
        {
            PowerStateChangedEvent?.Invoke(handle, state);
            PowerStateChangedEventSR?.Invoke(handle, state);
        }
    }
}
