/*
 * Declares profile switch notifications keyed by device handle and GUID. There is a plain event
 * and an SR event of the same signature, and GUIDCallback calls ProfileSwitch.
 */
using System;

namespace Common.DeviceCallbacks
{
    public delegate void OnProfileSwitch(long handle, Guid guid);
    public delegate void OnProfileSwitchSR(long handle, Guid guid);

    public interface IProfileCallback
    {
        event OnProfileSwitch ProfileSwitchEvent;
        event OnProfileSwitchSR ProfileSwitchSREvent;
        void ProfileSwitch(long handle, Guid guid);
    }
}
