/*
 * Declares a notification carrying a Mappings object, with no device handle.
 */
using Contract.MappingsLib;

namespace Common.DeviceCallbacks
{
    public delegate void EventMappingsChanged(Mappings mappings);

    public interface IMappingsChangedCallback
    {
        event EventMappingsChanged OnEventMappingsChanged;
        void MappingsChanged(Mappings mappings);
    }
}
