/*
 * Relays a keymap switch, given as a device handle and a GUID, to KeymapSwitchEvent and then
 * KeymapSwitchSREvent with identical arguments.
 */
using Common.DeviceCallbacks;

namespace Hub.DeviceEvents
{
    public class KeymapSwitchCallback : IKeymapSwitchCallback
    {
        public event OnKeymapSwitch KeymapSwitchEvent;
        public event OnKeymapSwitchSR KeymapSwitchSREvent;

        public void KeymapSwitch(long handle, System.Guid guid)
        {
            KeymapSwitchEvent?.Invoke(handle, guid);
            KeymapSwitchSREvent?.Invoke(handle, guid);
        }
    }
}
