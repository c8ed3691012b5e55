/*
 * Forwards a launch program request, a device handle plus a GUID, to LaunchProgramEvent when it
 * has subscribers.
 */
using Common.DeviceCallbacks;
using Common.Internal;
using System;

namespace Hub.DeviceEvents
{
    public class LaunchProgramCallback : ILaunchProgramCallback
    {
        public event OnLaunchProgram LaunchProgramEvent;

        public void LaunchProgram(long handle, Guid guid)
        {
            LaunchProgramEvent?.Invoke(handle, guid);
        }
    }
}
