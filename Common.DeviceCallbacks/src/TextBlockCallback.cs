/*
 * Declares a text block notification keyed by device handle and GUID.
 */
using System;

namespace Common.DeviceCallbacks
{
    public delegate void OnTextBlockEvent(long handle, Guid guid);

    public interface ITextBlockCallback
    {
        event OnTextBlockEvent TextBlockEvent;
        void TextBlock(long handle, Guid guid);
    }
}
