/*
 * Relays a light pac switch, identified only by a GUID with no device handle, to
 * LightPacSwitchEvent and then LightPacSwitchSREvent.
 */
using Common.DeviceCallbacks;
using Common.Internal;
using System;

namespace Hub.DeviceEvents
{
    public class LightPacCallback : ILightPacCallback
    {
        public event OnLightPacSwitch LightPacSwitchEvent;
        public event OnLightPacSwitchSR LightPacSwitchSREvent;

        public void LightPacSwitch(Guid guid)
        {
            LightPacSwitchEvent?.Invoke(guid);
            LightPacSwitchSREvent?.Invoke(guid);
        }
    }
}
