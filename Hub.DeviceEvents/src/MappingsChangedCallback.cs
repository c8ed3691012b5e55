/*
 * Forwards a changed Mappings object unchanged, with no device handle, to OnEventMappingsChanged
 * when anything subscribes.
 */
using Common.DeviceCallbacks;
using Contract.MappingsLib;

namespace Hub.DeviceEvents
{
    public class MappingsChangedCallback : IMappingsChangedCallback
    {
        public event EventMappingsChanged OnEventMappingsChanged;

        public void MappingsChanged(Mappings mappings)
        {
            OnEventMappingsChanged?.Invoke(mappings);
        }
    }
}
