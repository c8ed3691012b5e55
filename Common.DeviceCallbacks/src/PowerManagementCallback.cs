/*
 * Declares power state change notifications carrying a device handle and a bool state. There is a
 * plain event and an SR event of identical signature, and one method.
 */
namespace Common.DeviceCallbacks
{
    public delegate void OnPowerStateChanged(long handle, bool state);
    public delegate void OnPowerStateChangedSR(long handle, bool state);

    public interface IPowerManagementCallback
    {
        event OnPowerStateChanged PowerStateChangedEvent;
        event OnPowerStateChangedSR PowerStateChangedEventSR;
        void PowerStateChanged(long handle, bool state);
    }
}
