/*
 * Declares display change notifications with a setting, a width and a height. The SR form adds a
 * device handle, and each form has its own method.
 */
using Contract.Common;

namespace Common.DeviceCallbacks
{
    public delegate void OnDisplayChanged(uint setting, uint width, uint height);
    public delegate void OnDisplayChangedSR(long handle, uint setting, uint width, uint height);

    public interface IDisplayChangedCallback
    {
        event OnDisplayChangedSR DisplayChangedEventSR;
        event OnDisplayChanged DisplayChangedEvent;
        void DisplayChangedSR(long handle, uint setting, uint width, uint height);
        void DisplayChanged(uint setting, uint width, uint height);
    }
}
