/*
 * Contract for a device-detection service that raises add and remove notifications at several
 * stages and receives raw pid, eid and handle values through its native and handler methods. Start
 * and Stop return nothing.
 */
using System.Collections.Generic;

namespace Common.DeviceDetection
{
    public interface IDeviceDetection
    {
        event OnPreDeviceAdded PreDeviceAdded;

        event OnDeviceLoading DeviceLoading;

        event OnDeviceAdded DeviceAdded;

        event OnPostDeviceAdded PostDeviceAdded;

        event OnPreDeviceRemoved PreDeviceRemoved;

        event OnDeviceRemoved DeviceRemoved;

        event OnPostDeviceRemoved PostDeviceRemoved;

        event OnDeviceLoaded DeviceLoaded;

        /// <summary>
        /// List of pre-detection event arguments, which callers can read or replace entirely.
        /// </summary>
        List<PreDeviceDetection_EventArgs> PreDetectedDevices { get; set; }

        void DeviceAddedNative(uint pid, uint eid, long handle);

        void DeviceRemovedNative(uint pid, uint eid, long handle);

        void DeviceAddedHandler(uint pid, uint eid, long handle);

        void DeviceRemovedHandler(uint pid, uint eid, long handle);

        void Start();

        void Stop();
    }
}
