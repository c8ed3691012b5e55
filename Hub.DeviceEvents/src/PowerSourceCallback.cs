/*
 * Relays a power source state change, a handle and a boolean, to PowerSourceStateChangedEvent and
 * then PowerSourceStateChangedEventSR, skipping any event with no subscribers.
 */
using Common.DeviceCallbacks;

namespace Hub.DeviceEvents
{
    public class PowerSourceCallback : IPowerSourceCallback
    {
        public event OnPowerSourceStateChanged PowerSourceStateChangedEvent;
        public event OnPowerSourceStateChangedSR PowerSourceStateChangedEventSR;

        public void PowerSourceStateChanged(long handle, bool state)
        {
            PowerSourceStateChangedEvent?.Invoke(handle, state);
            PowerSourceStateChangedEventSR?.Invoke(handle, state);
        }
    }
}
