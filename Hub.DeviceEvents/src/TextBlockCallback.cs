/*
 * Forwards a text block request, a device handle and a GUID, to TextBlockEvent when it has
 * subscribers.
 */
using Common.DeviceCallbacks;

namespace Hub.DeviceEvents
{
    public class TextBlockCallback : ITextBlockCallback
    {
        public event OnTextBlockEvent TextBlockEvent;

        public void TextBlock(long handle, System.Guid guid)
        {
            TextBlockEvent?.Invoke(handle, guid);
        }
    }
}
