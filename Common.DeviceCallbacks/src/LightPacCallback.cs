/*
 * Declares lightpac switch notifications that carry only a GUID and no device handle, which is
 * what GUIDCallback passes along.
 */
using System;

namespace Common.DeviceCallbacks
{
    public delegate void OnLightPacSwitch(Guid guid);
    public delegate void OnLightPacSwitchSR(Guid guid);

    public interface ILightPacCallback
    {
        event OnLightPacSwitch LightPacSwitchEvent;
        event OnLightPacSwitchSR LightPacSwitchSREvent;
        void LightPacSwitch(Guid guid);
    }
}
