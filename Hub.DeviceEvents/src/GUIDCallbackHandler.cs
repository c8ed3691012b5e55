/*
 * Forwards each GUID callback, with its device handle and mapping group, unchanged to GUIDEvent
 * when anything subscribes.
 */
using Common.DeviceCallbacks;
using Common.Internal;
using Contract.MappingsLib;
using System;

namespace Hub.DeviceEvents
{
    public class GUIDCallbackHandler : IGUIDCallback
    {
        public event OnGUIDCallback GUIDEvent;

        public void GUIDCallback(long handle, Guid guid, MappingGroup type)
        {
            GUIDEvent?.Invoke(handle, guid, type);
        }
    }
}
