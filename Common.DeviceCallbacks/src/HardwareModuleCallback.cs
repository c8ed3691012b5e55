/*
 * Declares a notification that the hardware module of the device identified by a handle changed,
 * passing the module as an int.
 */
namespace Common.DeviceCallbacks
{
    public delegate void EventHardwareModuleChanged(long handle, int module);

    public interface IHardwareModuleCallback
    {
        event EventHardwareModuleChanged OnEventHardwareModuleChanged;
        void HardwareModuleChanged(long handle, int module);
    }
}
