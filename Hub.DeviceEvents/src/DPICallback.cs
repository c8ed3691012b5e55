/*
 * Relays DPI changes, clutch presses and stage switches to subscribers. Each call raises a plain
 * event and then its SR counterpart with the same arguments. An event with no subscribers is
 * skipped, and if a handler of the first event throws, the second is not raised.
 */
using Common.DeviceCallbacks;
using Common.Internal;

namespace Hub.DeviceEvents
{
    public class DPICallback : IDPICallback
    {
        public event OnDPIChange DPIChangeEvent;
        public event OnDPIChangeSR DPIChangeSREvent;
        public event OnDPIClutch DPIClutchEvent;
        public event OnDPIChangeSR DPIClutchSREvent;
        public event OnDPIStageSwitch DPIStageSwitchEvent;
        public event OnDPIStageSwitchSR DPIStageSwitchSREvent;

        public void DPIChange(long handle, uint x, uint y)
        {
            DPIChangeEvent?.Invoke(handle, x, y);
            DPIChangeSREvent?.Invoke(handle, x, y);
        }

        public void DPIClutch(long handle, uint x, uint y)
        {
            DPIClutchEvent?.Invoke(handle, x, y);
            DPIClutchSREvent?.Invoke(handle, x, y);
        }

        public void DPIStageSwitch(long handle, int index, uint x, uint y)
        {
            // Shifts the stage index down by one and floors it at zero: index 3 gives 2, index 1
            // gives 0, and 0 or any negative index also gives 0.
            var s = (index - 1) <= 0 ? 0 : index - 1;

            DPIStageSwitchEvent?.Invoke(handle, s, x, y);
            DPIStageSwitchSREvent?.Invoke(handle, s, x, y);
        }
    }
}
