/*
 * Relays a power switch state change, a handle and a boolean, to PowerSwitchStateChangedEvent and
 * then PowerSwitchStateChangedEventSR, skipping any event with no subscribers.
 */
using Common.DeviceCallbacks;

namespace Hub.DeviceEvents
{
    public class PowerSwitchCallback : IPowerSwitchCallback
    {
        public event OnPowerSwitchStateChanged PowerSwitchStateChangedEvent;
        public event OnPowerSwitchStateChangedSR PowerSwitchStateChangedEventSR;

        public void PowerSwitchStateChanged(long handle, bool state)
        {
            PowerSwitchStateChangedEvent?.Invoke(handle, state);
            PowerSwitchStateChangedEventSR?.Invoke(handle, state);
        }
    }
}
