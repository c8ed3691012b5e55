/*
 * Declares fan forced-auto notifications with a bool isForce. The SR delegate and both methods
 * take a device handle, while the plain event's delegate takes a Device instead.
 */
using Contract.Common;

namespace Common.DeviceCallbacks
{
    public delegate void OnFanForcedAutoChanged(Device device, bool isForce);
    public delegate void OnFanForcedAutoChangedSR(long handle, bool isForce);

    public interface IFanForcedAutoCallback
    {
        event OnFanForcedAutoChangedSR FanForcedAutoChangedEventSR;
        event OnFanForcedAutoChanged FanForcedAutoChangedEvent;
        void FanForcedAutoChangedSR(long handle, bool isForce);
        void FanForcedAutoChanged(long handle, bool isForce);
    }
}
