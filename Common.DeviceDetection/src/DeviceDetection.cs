/*
 * Turns native plug and unplug notifications into staged device events. On each notification the
 * class records the raw plug, refreshes the handle's serial number and fires a pre-event. It then
 * asks the filter whether the device really came or went, and only then builds or drops a Device
 * in the shared connected list and fires the staged events. Init gives the filter a
 * back-reference, and the filter calls DeviceAddedHandler, DeviceRemovedHandler, Start and Stop
 * directly, so each of the two objects drives the other.
 */
namespace Common.DeviceDetection
{
    using Contract.Common;
    using Internal;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    public class DeviceDetection : IDeviceDetection
    {
        /// <summary>
        /// Shared with the filter, which reads it to reject duplicate products and to decide
        /// whether a removal has anything to remove.
        /// </summary>
        private readonly IThreadSafeList<ConnectedDevice> _connectedDevices;
        /// <summary>
        /// Raw plug notifications as reported, kept whether or not the filter accepts the device.
        /// </summary>
        private readonly IThreadSafeList<PluggedDevice> _pluggedDevices;
        private readonly IDeviceDetectionManager _manager;
        private readonly IDeviceDetectionFilter _filter;
        private readonly ITextLogger _logger;
        /// <summary>
        /// Serializes DeviceAddedHandler and DeviceRemovedHandler, which the filter also calls from
        /// its power and suspend handlers.
        /// </summary>
        private readonly object _lock;
        /// <summary>
        /// Last serial number read per handle. Entries are added or overwritten on each arrival and
        /// never removed here, so a removal still finds the serial for its handle.
        /// </summary>
        private Dictionary<long, string> _serialNumbers;

        /// <summary>
        /// One entry per pid and eid pair seen arriving, kept until a removal for that pair; it is
        /// filled whether or not the filter accepts the device.
        /// </summary>
        public List<PreDeviceDetection_EventArgs> PreDetectedDevices { get; set; }

        public DeviceDetection(ITextLogger logger,
            IDeviceDetectionManager manager,
            IDeviceDetectionFilter filter,
            IThreadSafeList<PluggedDevice> pluggedDevices,
            IThreadSafeList<ConnectedDevice> connectedDevices, 
            IDummyDeviceManager dummymanager)
        {
            _logger = logger;
            _manager = manager;
            _filter = filter;
            _connectedDevices = connectedDevices;
            _pluggedDevices = pluggedDevices;
            _lock = new object();
            _serialNumbers = new Dictionary<long, string>();
            PreDetectedDevices = new List<PreDeviceDetection_EventArgs>();
            Init();
            // Dummy devices go straight into the connected list without the filter or the native
            // manager, so they never get a plug entry or a filter entry.
            foreach (var device in dummymanager.DummyDevices)
            {
                _connectedDevices.Add(new ConnectedDevice(device));
                DeviceAdded?.Invoke(new DeviceDetection_EventArgs(device));
                _logger.Debug("Dummy Device Added: {0}", device);
            }
        }

        public event OnPreDeviceAdded PreDeviceAdded;

        public event OnDeviceLoading DeviceLoading;

        public event OnDeviceAdded DeviceAdded;

        public event OnPostDeviceAdded PostDeviceAdded;

        public event OnPreDeviceRemoved PreDeviceRemoved;

        public event OnDeviceRemoved DeviceRemoved;

        public event OnPostDeviceRemoved PostDeviceRemoved;

        public event OnDeviceLoaded DeviceLoaded;

        private void Init()
        {
            // Any failure while wiring or starting the manager is logged as fatal and not
            // rethrown, so construction still completes.
            try
            {
                _filter?.SetDeviceDetection(this);
                _manager.DeviceAddedNative += DeviceAddedNative;
                _manager.DeviceRemovedNative += DeviceRemovedNative;
                Start();
            }
            catch (Exception ex)
            {
                _logger.Fatal(ex.Message);
            }
        }

        public void DeviceAddedNative(uint pid, uint eid, long handle)
        {
            // A zero handle is rejected before any list or map is touched.
            if (handle.Equals(0L))
            {
                _logger.Error("DeviceAddedNative: handle cannot be zero.");
                return;
            }

            _logger.Debug(string.Format("DeviceAddedNative: {0} {1} {2}", pid, eid, handle));

            var pluggedDevice = new PluggedDevice(pid, eid, Constants.IXTELIN_VID, handle);

            // Plug entries match on pid, eid, vendor and handle, so a repeated notification for
            // the same handle adds no second entry.
            if (_pluggedDevices.List.Any(x => x.Equals(pluggedDevice)) == false)
            {
                _pluggedDevices.Add(pluggedDevice);
            }

            string serialNumber = null;
            _logger.Debug(string.Format("DeviceAddedNative: Getting serial number from detect manager for pid: {0}", pid));
            serialNumber = _manager.SerialNumber(Constants.IXTELIN_VID, pid, handle);
            _logger.Debug(string.Format("DeviceAddedNative: Seril number for pid: {0} returned {1}", pid, serialNumber));

            // Overwriting keeps the serial current when a handle is reused.
            if (_serialNumbers.ContainsKey(handle))
            {
                _serialNumbers[handle] = serialNumber;
            }
            else
            {
                _serialNumbers.Add(handle, serialNumber);
            }

            // The pre-added event and PreDetectedDevices see every arrival with a nonzero handle,
            // including one the filter then rejects.
            PreDeviceAddedHandler(pid, eid, handle);

            // The filter rejects a second device of an already connected product and any device
            // whose firmware does not answer. On rejection no Device is built.
            if (_filter.IsDeviceConnected(pid, eid, handle) == false)
            {
                _logger.Info(string.Format("DeviceAddedNative: Cannot communicate with {0}.", pid));
                return;
            }

            _logger.Info(string.Format("IsDeviceConnected returned true for {0}", pid));

            DeviceAddedHandler(pid, eid, handle);
        }

        public void DeviceRemovedNative(uint pid, uint eid, long handle)
        {
            if (handle.Equals(0L))
            {
                _logger.Error("DeviceRemovedNative: handle cannot be zero.");
                return;
            }

            _logger.Debug(string.Format("DeviceRemovedNative: {0} {1} {2}", pid, eid, handle));

            // A removal reported with edition 0 takes the edition from the connected device on the
            // same handle, because the plug list, PreDetectedDevices and DeviceRemovedHandler all
            // match on eid. For example, pid 5, eid 0, handle 42, with a connected device of
            // edition 3 on handle 42, continues as eid 3.
            if ((eid.Equals(0u)))
            {
                var connectedDevice = _connectedDevices.List.FirstOrDefault(x => x.Device.Handle.Equals(handle));

                if (connectedDevice != null)
                {
                    if (connectedDevice.Device != null)
                    {
                        eid = connectedDevice.Device.Edition_ID;
                    }
                }
            }

            var pluggedDevice = new PluggedDevice(pid, eid, Constants.IXTELIN_VID, handle);

            if (_pluggedDevices.List.Any(x => x.Equals(pluggedDevice)) == true)
            {
                _pluggedDevices.Remove(pluggedDevice);
            }

            // Fires before the filter check, so pre-removal listeners see the removal even when
            // the filter then stops it.
            PreDeviceRemovedHandler(pid, eid, handle);

            // The filter drops its monitoring entry for the handle here. It answers false when the
            // handle was never monitored or no connected device uses it.
            if (_filter.IsDeviceRemoved(pid, eid, handle) == false)
            {
                _logger.Info(string.Format("DeviceRemovedNative: Device not part of active devices. {0}.", pid));
                return;
            }

            DeviceRemovedHandler(pid, eid, handle);
        }

        private void PreDeviceAddedHandler(uint pid, uint eid, long handle)
        {
            // The serial falls back to an empty string when the handle has no map entry.
            var eventArgs = new PreDeviceDetection_EventArgs(pid, eid, Constants.IXTELIN_VID, _serialNumbers.ContainsKey(handle) ? _serialNumbers[handle] : string.Empty);

            PreDeviceAdded?.Invoke(eventArgs);

            // Keyed on pid and eid only. A second device of the same pair on another handle is not
            // listed again, and the first entry's serial is kept.
            if (PreDetectedDevices.Any(x => x.PID.Equals(pid) == true && x.EID.Equals(eid) == true) == false)
            {
                PreDetectedDevices.Add(eventArgs);
            }
        }

        private void PreDeviceRemovedHandler(uint pid, uint eid, long handle)
        {
            PreDeviceRemoved?.Invoke(new PreDeviceDetection_EventArgs(pid, eid, Constants.IXTELIN_VID, _serialNumbers.ContainsKey(handle) ? _serialNumbers[handle] : string.Empty));

            // Removes only the first entry for this pid and eid pair.
            var _device = PreDetectedDevices.FindIndex(x => x.PID.Equals(pid) == true && x.EID.Equals(eid) == true);
            if (_device >= 0)
            {
                PreDetectedDevices.RemoveAt(_device);
            }
        }

        public void DeviceAddedHandler(uint pid, uint eid, long handle)
        {
            // The lock keeps an add from interleaving with another add or with a removal coming
            // from the native path or the filter's power callbacks.
            lock (_lock)
            {
                var device = new Device();
                device.Product_ID = pid;
                device.Edition_ID = eid;
                device.Handle = handle;
                device.Serial_Number = _serialNumbers.ContainsKey(handle) ? _serialNumbers[handle] : string.Empty;
                device.Vendor_ID = Constants.IXTELIN_VID;
                // SKU_ID is still whatever a new Device starts with at this point; it is read from
                // the hardware only for type 2 below.
                device.Name = _manager.Name(Constants.IXTELIN_VID, device.Product_ID, device.Edition_ID, device.SKU_ID);
                device.Type = _manager.Type(Constants.IXTELIN_VID, device.Product_ID, device.Edition_ID, device.SKU_ID);

                // A missing name or a type of 0 aborts before the device enters the connected
                // list, so no events fire.
                if (string.IsNullOrEmpty(device.Name) || device.Type.Equals(0u))
                {
                    _logger.Warn("DeviceAdded: Failed to retrive device name or type for pid {0} eid {1}. Aborting!", device.Product_ID, device.Edition_ID);
                    return;
                }

                // Only type 2 devices query SKU and layout by handle. A zero layout is logged, but
                // the device is still added.
                if (device.Type == 2u)
                {
                    device.SKU_ID = _manager.SKUID(Constants.IXTELIN_VID, device.Product_ID, device.Handle);
                    device.Layout = _manager.Layout(Constants.IXTELIN_VID, device.Product_ID, device.Edition_ID, device.Handle);

                    if (device.Layout.Equals(0u))
                    {
                        _logger.Error("DeviceAdded: Failed to get layout information for firmware.");
                    }
                }

                var sw = Stopwatch.StartNew();

                // The device joins the list before any event, so every handler already sees it as
                // connected.
                _connectedDevices.Add(new ConnectedDevice(device));

                DeviceLoading?.Invoke(new DeviceDetection_EventArgs(device));

                // DeviceLoading always fires. Each later stage fires only while a device with this
                // handle is still listed, so a handler that removes it on this thread (the lock is
                // reentrant) skips the remaining stages.
                if (_connectedDevices.List.Any(x => x.Device.Handle == device.Handle))
                {
                    DeviceAdded?.Invoke(new DeviceDetection_EventArgs(device));
                }

                if (_connectedDevices.List.Any(x => x.Device.Handle == device.Handle))
                {
                    PostDeviceAdded?.Invoke(new DeviceDetection_EventArgs(device));
                }

                if (_connectedDevices.List.Any(x => x.Device.Handle == device.Handle))
                {
                    DeviceLoaded?.Invoke(new DeviceDetection_EventArgs(device));
                }


                _logger.Debug("DeviceAdded: {0}", device);

                sw.Stop();

                _logger.Debug(string.Format("DeviceAdded took {0} ms.", sw.ElapsedMilliseconds));
            }
        }

        public void DeviceRemovedHandler(uint pid, uint eid, long handle)
        {
            lock (_lock)
            {
                // A match needs pid, eid and handle together; if several entries match, the last
                // one in the list is taken.
                ConnectedDevice connectedDevice = null;
                foreach (var value in _connectedDevices.List)
                {
                    if (value.Device.Product_ID == pid && value.Device.Edition_ID == eid && value.Device.Handle == handle)
                        connectedDevice = value;
                }

                if (connectedDevice != null)
                {
                    var sw = Stopwatch.StartNew();

                    // The device is removed before the events fire, so handlers already see it as
                    // gone. PreDeviceRemoved is raised only on the native path, not here.
                    _connectedDevices.Remove(connectedDevice);

                    DeviceRemoved?.Invoke(new DeviceDetection_EventArgs(connectedDevice.Device));

                    PostDeviceRemoved?.Invoke(new DeviceDetection_EventArgs(connectedDevice.Device));

                    _logger.Debug("DeviceRemoved: {0}", connectedDevice.Device);

                    sw.Stop();
                    _logger.Debug(string.Format("DeviceRemoved backend took {0}", sw.ElapsedMilliseconds));
                    return;
                }

                // Reached when no connected entry has this pid, eid and handle; nothing is removed
                // and no event fires.
                _logger.Warn("DeviceRemoved: pid {0} eid {1} not found in the connected devices. Aborting!", pid, eid);
            }
        }

        public void Start()
        {
            // The filter also calls Start on resume and Stop on suspend. With a null manager both
            // methods only log.
            _logger.Debug("Starting RzDetectMgr");
            _manager?.Start();
        }

        public void Stop()
        {
            _logger.Debug("Stopping RzDetectMgr");
            _manager?.Stop();
        }        
    }
}
