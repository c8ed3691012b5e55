// Stand-in for the native device enumerator (RzDetectMgr, not in the repo) behind 066's
// IDeviceDetectionManager, and for the device service the host hands Windows' plug and unplug
// notifications to (Common.Host's IDeviceDetectionService). It enumerates the simulated devices
// instead of USB/HID interfaces.
using System.Collections.Generic;
using System.Linq;
using Common.DeviceDetection;
using Common.Host;

namespace DeviceSimulator
{
    /// <summary>
    /// Answers 066's per-device queries from the simulated devices and raises the native add and
    /// remove callbacks. At Start it reports every simulated device that DummyDevices.xml does not
    /// already put into the connected list, so no device is listed twice; Plug and Unplug simulate
    /// a hot-plug afterwards, and tell the host that the device service has handled it.
    /// </summary>
    public class SimulatedDeviceDetectionManager : IDeviceDetectionManager, IDeviceDetectionService
    {
        private readonly object _lock = new object();
        private readonly List<SimulatedDevice> _devices;
        private readonly IDummyDeviceManager _dummyDevices;
        private bool _started;

        public SimulatedDeviceDetectionManager(IDummyDeviceManager dummyDevices)
        {
            _dummyDevices = dummyDevices;
            _devices = new List<SimulatedDevice>(SimulatedDevice.All);
        }

        public event Common.DeviceDetection.OnDeviceAddedNative DeviceAddedNative;

        public event Common.DeviceDetection.OnDeviceRemovedNative DeviceRemovedNative;

        public event Common.Host.OnDeviceAddedNative DeviceAddedHost;

        public event Common.Host.OnDeviceRemovedNative DeviceRemovedHost;

        public bool Start()
        {
            List<SimulatedDevice> toReport;
            lock (_lock)
            {
                if (_started)
                {
                    return true;
                }
                _started = true;
                var listed = _dummyDevices?.DummyDevices ?? Enumerable.Empty<Contract.Common.Device>();
                toReport = _devices.Where(d => !listed.Any(x => x.Handle == d.Handle || x.Product_ID == d.Product_ID)).ToList();
            }

            foreach (var device in toReport)
            {
                DeviceAddedNative?.Invoke(device.Product_ID, device.Edition_ID, device.Handle);
            }
            return true;
        }

        public bool Stop()
        {
            lock (_lock)
            {
                _started = false;
            }
            return true;
        }

        /// <summary>
        /// Plugs a device in: it becomes known to the queries and the native add callback fires.
        /// </summary>
        public void Plug(SimulatedDevice device)
        {
            lock (_lock)
            {
                _devices.RemoveAll(d => d.Handle == device.Handle);
                _devices.Add(device);
            }
            DeviceAddedNative?.Invoke(device.Product_ID, device.Edition_ID, device.Handle);
            DeviceAddedHost?.Invoke(device.Product_ID, device.Edition_ID, device.Handle);
        }

        /// <summary>
        /// Unplugs the device on this handle; the native remove callback fires even for an unknown
        /// handle, as a driver reports every removal.
        /// </summary>
        public void Unplug(SimulatedDevice device)
        {
            lock (_lock)
            {
                _devices.RemoveAll(d => d.Handle == device.Handle);
            }
            DeviceRemovedNative?.Invoke(device.Product_ID, device.Edition_ID, device.Handle);
            DeviceRemovedHost?.Invoke(device.Product_ID, device.Edition_ID, device.Handle);
        }

        /// <summary>
        /// The host's plug or unplug notification for a vid/pid (326 DeviceDetectionThread): an
        /// arrival plugs the simulated devices of that id that are not plugged in, a removal
        /// unplugs those that are.
        /// </summary>
        public void UpdateDevice(uint vid, uint pid, uint type)
        {
            List<SimulatedDevice> plugged, unplugged;
            lock (_lock)
            {
                plugged = _devices.Where(d => d.Vendor_ID == vid && d.Product_ID == pid).ToList();
                unplugged = SimulatedDevice.All.Where(d => d.Vendor_ID == vid && d.Product_ID == pid && !plugged.Any(x => x.Handle == d.Handle)).ToList();
            }

            if (type == Win32PInvoke.DBT_DEVICEARRIVAL)
            {
                unplugged.ForEach(Plug);
            }
            else if (type == Win32PInvoke.DBT_DEVICEREMOVECOMPLETE)
            {
                plugged.ForEach(Unplug);
            }
        }

        public string SKUID(uint vid, uint pid, long handle)
        {
            return FindByHandle(pid, handle)?.SKU_ID ?? string.Empty;
        }

        public string SerialNumber(uint vid, uint pid, long handle)
        {
            return FindByHandle(pid, handle)?.Serial_Number ?? string.Empty;
        }

        public uint Layout(uint vid, uint pid, uint eid, long handle)
        {
            return FindByHandle(pid, handle)?.Layout ?? 0u;
        }

        /// <summary>
        /// Name and Type are asked by ids only (no handle), so the first device with the pid and
        /// eid answers; an unknown device gives null and 0, and 066 then drops the add.
        /// </summary>
        public string Name(uint vid, uint pid, uint eid, string skuid)
        {
            return FindByIds(pid, eid)?.Name;
        }

        public uint Type(uint vid, uint pid, uint eid, string skuid)
        {
            return FindByIds(pid, eid)?.Type ?? 0u;
        }

        private SimulatedDevice FindByHandle(uint pid, long handle)
        {
            lock (_lock)
            {
                return _devices.FirstOrDefault(d => d.Product_ID == pid && d.Handle == handle);
            }
        }

        private SimulatedDevice FindByIds(uint pid, uint eid)
        {
            lock (_lock)
            {
                return _devices.FirstOrDefault(d => d.Product_ID == pid && d.Edition_ID == eid);
            }
        }
    }
}
