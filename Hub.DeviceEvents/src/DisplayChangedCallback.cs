/*
 * Relays display changes through two independent entry points. DisplayChangedSR forwards a device
 * handle with setting, width and height to DisplayChangedEventSR. DisplayChanged forwards the same
 * three values, without a handle, to DisplayChangedEvent.
 */
using Common.DeviceCallbacks;
using Common.Internal;

namespace Hub.DeviceEvents
{
    public class DisplayChangedCallback : IDisplayChangedCallback
    {
        private readonly ITextLogger _logger;

        public event OnDisplayChangedSR DisplayChangedEventSR;
        public event OnDisplayChanged DisplayChangedEvent;

        public DisplayChangedCallback(ITextLogger logger)
        {
            _logger = logger;
        }

        public void DisplayChangedSR(long handle, uint setting, uint width, uint height)
        {
            DisplayChangedEventSR?.Invoke(handle, setting, width, height);
        }

        public void DisplayChanged(uint setting, uint width, uint height)
        {
            DisplayChangedEvent?.Invoke(setting, width, height);
        }
    }
}
