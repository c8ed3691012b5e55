/*
 * Declares power switch state change notifications carrying a device handle and a bool state.
 * There is a plain event and an SR event of identical signature, and one method.
 */
namespace Common.DeviceCallbacks
{
    public delegate void OnPowerSwitchStateChanged(long handle, bool state);
    public delegate void OnPowerSwitchStateChangedSR(long handle, bool state);

    public interface IPowerSwitchCallback
    {
        event OnPowerSwitchStateChanged PowerSwitchStateChangedEvent;
        event OnPowerSwitchStateChangedSR PowerSwitchStateChangedEventSR;
        void PowerSwitchStateChanged(long handle, bool state);
    }
}
