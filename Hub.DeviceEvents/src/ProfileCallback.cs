/*
 * Relays a profile switch, a device handle plus a profile GUID, to ProfileSwitchEvent and then
 * ProfileSwitchSREvent with identical arguments.
 */
using Common.DeviceCallbacks;

namespace Hub.DeviceEvents
{
    public class ProfileCallback : IProfileCallback
    {
        public event OnProfileSwitch ProfileSwitchEvent;
        public event OnProfileSwitchSR ProfileSwitchSREvent;

        public void ProfileSwitch(long handle, System.Guid guid)
        {
            ProfileSwitchEvent?.Invoke(handle, guid);
            ProfileSwitchSREvent?.Invoke(handle, guid);
        }
    }
}
