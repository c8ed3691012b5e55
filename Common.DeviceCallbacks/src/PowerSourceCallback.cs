/*
 * Declares power source state change notifications carrying a device handle and a bool state.
 * There is a plain event and an SR event of identical signature, and one method.
 */
namespace Common.DeviceCallbacks
{
    public delegate void OnPowerSourceStateChanged(long handle, bool state);
    public delegate void OnPowerSourceStateChangedSR(long handle, bool state);

    public interface IPowerSourceCallback
    {
        event OnPowerSourceStateChanged PowerSourceStateChangedEvent;
        event OnPowerSourceStateChangedSR PowerSourceStateChangedEventSR;
        void PowerSourceStateChanged(long handle, bool state);
    }
}
