/*
 * Forwards a hardware module change, given as a device handle and an integer module value, to
 * OnEventHardwareModuleChanged when it has subscribers.
 */
using Common.DeviceCallbacks;

namespace Hub.DeviceEvents
{
    public class HardwareModuleCallback : IHardwareModuleCallback
    {
        public event EventHardwareModuleChanged OnEventHardwareModuleChanged;

        public void HardwareModuleChanged(long handle, int module)
        {
            OnEventHardwareModuleChanged?.Invoke(handle, module);
        }
    }
}
