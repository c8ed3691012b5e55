/*
 * Declares a launch-program notification keyed by device handle and GUID, with its event and a
 * method of the same signature.
 */
using System;

namespace Common.DeviceCallbacks
{
    public delegate void OnLaunchProgram(long handle, Guid guid);

    public interface ILaunchProgramCallback
    {
        event OnLaunchProgram LaunchProgramEvent;
        void LaunchProgram(long handle, Guid guid);
    }
}
