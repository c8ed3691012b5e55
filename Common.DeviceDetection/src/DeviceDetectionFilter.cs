/*
 * Decides whether a natively reported arrival or removal should reach the connected-device list,
 * and reacts to power events that the native path does not report. An accepted handle is
 * registered once with its product's firmware check, or with the power switch when the product has
 * none, and is recorded in the shared filter list; removal unregisters it again. Power-switch
 * callbacks and system suspend and resume call back into the detection set through
 * SetDeviceDetection to add, remove, stop or restart devices, so that back-reference must be set
 * before these events arrive.
 */
namespace Common.DeviceDetection
{
    using Common.DeviceCallbacks;
    using Common.FirmwareCheckLib;
    using Common.Host;
    using Contract.Common;
    using Internal;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    public class DeviceDetectionFilter : IDeviceDetectionFilter
    {
        /// <summary>
        /// Set after construction by SetDeviceDetection, which DeviceDetection calls from its Init.
        /// </summary>
        private IDeviceDetection _deviceDetection;
        private readonly ITextLogger _logger;
        private readonly ISystemEvents _systemEvents;
        private readonly IInternalFeatureManager _featureManager;
        private readonly IPowerSwitchCallback _powerSwitchCallback;
        private readonly IPowerSourceCallback _powerSourceCallback;
        /// <summary>
        /// Lookups take the first check whose PID matches, so one check per product id is used.
        /// </summary>
        private readonly IEnumerable<IFirmwareCheck> _firmwareChecks;
        private readonly IEnumerable<IDeviceInstance> _deviceInstances;
        private readonly IThreadSafeList<ConnectedDevice> _connnectedDevices;
        /// <summary>
        /// Handles currently registered for firmware monitoring, each with the pid and eid it was
        /// accepted under; power callbacks look entries up by handle.
        /// </summary>
        private readonly IThreadSafeList<DeviceFilter> _filterList;
        private readonly CPowerSwitchWrapper _powerSwitch;

        public DeviceDetectionFilter(
            ITextLogger logger,
            ISystemEvents systemEvents,
            IInternalFeatureManager featureManager,
            IPowerSwitchCallback powerSwitchCallback,
            IPowerSourceCallback powerSourceCallback,
            IEnumerable<IFirmwareCheck> firmwareChecks,
            IEnumerable<IDeviceInstance> deviceInstances,
            IThreadSafeList<ConnectedDevice> devices,
            IThreadSafeList<DeviceFilter> filterList)
        {
            _logger = logger;
            _systemEvents = systemEvents;
            _featureManager = featureManager;
            _powerSwitchCallback = powerSwitchCallback;
            _powerSourceCallback = powerSourceCallback;
            _firmwareChecks = firmwareChecks;
            _deviceInstances = deviceInstances;
            _connnectedDevices = devices;
            _filterList = filterList;
            // Fallback monitor for products that have no firmware check.
            _powerSwitch = new CPowerSwitchWrapper();

            // Both the power-switch callback and the wrapper's own event end in
            // OnFirmwareDisconnect.
            _powerSwitchCallback.PowerSwitchStateChangedEvent += _powerSwitchCallback_PowerSwitchStateChangedEvent;
            _powerSourceCallback.PowerSourceStateChangedEvent += _powerSourceCallback_PowerSourceStateChangedEvent;
            _powerSwitch.OnPowerSwitchEvent += _powerSwitch_OnPowerSwitchEvent;
            _systemEvents.OnPowerStatusChangedEvent += _systemEvents_OnPowerStatusChangedEvent;
            _systemEvents.OnPostPowerStatusChangedEvent += _systemEvents_OnPostPowerStatusChangedEvent;

        }

        private void _powerSourceCallback_PowerSourceStateChangedEvent(long handle, bool state)
        {
        }

        private void _powerSwitchCallback_PowerSwitchStateChangedEvent(long handle, bool state)
        {
            // Handles not in the connected list skip the feature check and still reach
            // OnFirmwareDisconnect, which can then add the device.
            var connectedDevice = _connnectedDevices.List.FirstOrDefault(x => x.Device.Handle == handle);
            if (connectedDevice != null)
            {
                if (_featureManager.HasFeature(connectedDevice.Device.Product_ID, Guid.Parse("C5811328-1532-4F10-8223-B67B43800B73")))
                {
                    //User power fix for these devices, remove state not reliable.
                    return;
                }
            }

            // The signed handle is cast to unsigned here and cast back to long for the lookups, so
            // the same bit pattern is compared.
            OnFirmwareDisconnect((ulong)handle, state);
        }

        private void _powerSwitch_OnPowerSwitchEvent(ulong handle, bool state)
        {
            OnFirmwareDisconnect(handle, state);
        }

        private void _systemEvents_OnPowerStatusChangedEvent(Microsoft.Win32.PowerModes powerStatus)
        {
            // On resume the native manager is started again after being stopped on suspend below.
            if (powerStatus == Microsoft.Win32.PowerModes.Resume)
            {
                _logger.Debug("Restarting device detection");
                _deviceDetection.Start();
            }
        }

        private void _systemEvents_OnPostPowerStatusChangedEvent(Microsoft.Win32.PowerModes powerStatus)
        {
            if (powerStatus == Microsoft.Win32.PowerModes.Suspend)
            {
                _logger.Debug("Stopping device detection");
                _deviceDetection.Stop();

                //State may not be reliable after suspend/hibernate so re-evaluate if the device is connected
                foreach (ConnectedDevice _currentConnectedDevice in _connnectedDevices.List)
                {
                    // For each handle it knows, IsDeviceRemoved drops the filter entry and
                    // unregisters the monitor. It answers true for products without a device
                    // instance, so those devices are removed as well.
                    if (IsDeviceRemoved(_currentConnectedDevice.Device.Product_ID, _currentConnectedDevice.Device.Edition_ID, _currentConnectedDevice.Device.Handle))
                    {
                        // The removal goes straight to DeviceRemovedHandler, so no
                        // PreDeviceRemoved event fires and the plug list keeps its entry.
                        _deviceDetection.DeviceRemovedHandler(_currentConnectedDevice.Device.Product_ID, _currentConnectedDevice.Device.Edition_ID, _currentConnectedDevice.Device.Handle);
                    }
                }
            }
        }

        private void OnFirmwareDisconnect(ulong handle, bool state)
        {
            _logger.Info(string.Format("_powerSwitch_OnPowerSwitchEvent: Received power callback from firmware handle: {0} state : {1}", handle, state));
            // Active means a connected device already uses this handle.
            var isActive = _connnectedDevices.List.Any(x => x.Device.Handle == (long)handle);

            // Only handles accepted through IsDeviceConnected have a filter entry; any other
            // callback is ignored.
            var filter = _filterList.List.FirstOrDefault(x => x._handle == (long)handle);
            if (filter == null)
            {
                return;
            }

            if (!isActive)
            {
                //Try one more time by product id to see if they are active
                var baseDevcie = _deviceInstances.FirstOrDefault(x => x.Product_ID == filter._pid);
                // Falls back to the product id recorded with the filter entry, so a connected
                // device of that product on another handle also counts as active.
                isActive = _connnectedDevices.List.Any(x => x.Device.Product_ID == baseDevcie.Product_ID);
            }

            _logger.Info(string.Format("_powerSwitch_OnPowerSwitchEvent:: Is Device Active? : {0}", isActive));

            //device added
            if (!isActive && state)
            {
                // A power-on for an inactive device adds it only once the firmware answers. The
                // pid, eid and handle come from the filter entry, not from the callback.
                if (!IsFirmwareAlive(filter._pid, (ulong)filter._handle))
                {
                    return;
                }
                _deviceDetection.DeviceAddedHandler(filter._pid, filter._eid, filter._handle);
            }
            //device removed
            else if (isActive && !state)
            {
                // A power-off for an active device removes it. A power-on for an active device, or
                // a power-off for an inactive one, does nothing.
                _deviceDetection.DeviceRemovedHandler(filter._pid, filter._eid, filter._handle);
            }
        }
        public bool IsDeviceConnected(uint pid, uint eid, long handle)
        {
            // Products without a device instance are accepted at once, with no monitoring and no
            // liveness check.
            var deviceInstance = _deviceInstances.FirstOrDefault(x => x.Product_ID == pid);
            if (deviceInstance != null)
            {
                // Unless the product has this feature, a product already connected, under its own
                // id or its related id, is rejected before anything is registered.
                if (_featureManager.HasFeature(pid, Guid.Parse("C5811328-1532-4F10-8223-B67B43800B73")) == false) //for devices with power fix, the state is not reliable.
                {
                    // pidCompare is the related product id: the instance's base id, or, when that
                    // is 0, the id of an instance whose base is this pid. For example, pid 10 with
                    // base 0 and an instance 11 whose base is 10 gives 11, so 10 is rejected while
                    // 11 is connected; with no such instance it stays 0.
                    var pidCompare = deviceInstance.Base_Product_ID;
                    //pid may be using base product pid
                    if (pidCompare == 0)
                    {
                        deviceInstance = _deviceInstances.FirstOrDefault(x => x.Base_Product_ID.Equals(pid));
                        pidCompare = deviceInstance != null ? deviceInstance.Product_ID : 0;
                    }

                    //check for duplicates device types.
                    if (_connnectedDevices.List.Any(x => x.Device.Product_ID.Equals(pid) || _connnectedDevices.List.Any(y => y.Device.Product_ID.Equals(pidCompare))))
                    {
                        _logger.Warn("IsDeviceConnected: Device instance already part of collect for pid {0} eid {1}. Aborting!", pid, eid);
                        return false;
                    }
                }

                // Registration happens once per handle; a repeated arrival on a registered handle
                // only repeats the liveness check.
                if (_filterList.List.Any(x => x._handle == handle) == false)
                {
                    var firmwareCheck = _firmwareChecks.FirstOrDefault(x => x.PID.Equals(pid));
                    if (firmwareCheck != null)
                    {
                        _logger.Debug(string.Format("IsDeviceConnected: {0} is using firmwareCheck", pid));
                        firmwareCheck.DeviceAdded(pid, (ulong)handle);
                    }
                    else
                    {
                        _logger.Debug(string.Format("IsDeviceConnected: {0} is using powerSwitch", pid));
                        _powerSwitch.DeviceAdded(pid, eid, (ulong)handle);
                    }
                    _filterList.Add(new DeviceFilter(pid, eid, handle));
                    _logger.Debug(string.Format("IsDeviceConnected: added {0}, {1} and {2} to list.", pid, eid, handle));
                }

                // Even when registration just happened, the result depends on the firmware
                // answering within the retry loop.
                return IsFirmwareAlive(pid, (ulong)handle);
            }

            return true;
        }

        private bool IsFirmwareAlive(uint pid, ulong handle)
        {
            var state = false;
            var sent = true;
            var tries = 0;

            var firmwareCheck = _firmwareChecks.FirstOrDefault(x => x.PID.Equals(pid));

            // Makes up to three probes, stopping early once the device answers alive or a probe
            // cannot be sent. Each probe is followed by a 100 ms sleep, so a dead device blocks
            // the caller for about 300 ms.
            while (sent && !state && tries < 3)
            {
                if (firmwareCheck != null)
                {
                    _logger.Debug(string.Format("IsFirmwareAlive: {0} is using firmwareCheck", pid));
                    sent = firmwareCheck.IsFirmwareAlive(handle, ref state);
                }
                else
                {
                    _logger.Debug(string.Format("IsFirmwareAlive: {0} is using powerSwitch", pid));
                    sent = _powerSwitch.IsOn(handle, out state);
                }

                tries++;
                Thread.Sleep(100);
            }
            _logger.Debug(string.Format("IsFirmwareAlive: {0} is {1}.", handle, state ? "alive" : "dead"));
            // A probe that cannot be sent ends the loop and returns the last reported state, which
            // is false if none was reported.
            return state;
        }

        public bool IsDeviceRemoved(uint pid, uint eid, long handle)
        {
            // Products without a device instance always count as removed.
            var deviceInstance = _deviceInstances.FirstOrDefault(x => x.Product_ID == pid);
            if (deviceInstance != null)
            {
                // A handle with no filter entry was never accepted or was already unregistered, so
                // the caller skips the removal.
                if (_filterList.List.Any(x => x._handle.Equals(handle)) == false)
                {
                    _logger.Info(string.Format("IsDeviceRemoved: Device not part of filter list {0}.", pid));
                    return false;
                }

                var firmwareCheck = _firmwareChecks.FirstOrDefault(x => x.PID.Equals(pid));
                // The entry is found through a new DeviceFilter with these values, which
                // DeviceFilter.Equals compares field by field. Monitoring is stopped before the
                // connected list is checked.
                _filterList.Remove(new DeviceFilter(pid, eid, handle));
                _logger.Debug(string.Format("IsDeviceRemoved: removed {0}, {1} and {2} from the list.", pid, eid, handle));

                if (firmwareCheck != null)
                {
                    _logger.Debug(string.Format("IsDeviceRemoved: {0} is using firmwareCheck", pid));
                    firmwareCheck.DeviceRemoved((ulong)handle);
                }
                else
                {
                    _logger.Debug(string.Format("IsDeviceRemoved: {0} is using powerSwitch", pid));
                    _powerSwitch.DeviceRemoved((ulong)handle);
                }

                // After unregistering, true is returned only when a connected device still uses
                // this handle, so the caller has something to remove.
                if (_connnectedDevices.List.Any(x => x.Device.Handle.Equals(handle)) == false)
                {
                    _logger.Info(string.Format("IsDeviceRemoved: Device not part of active devices {0}.", pid));
                    return false;
                }
            }

            return true;
        }

        public void SetDeviceDetection(IDeviceDetection deviceDetection)
        {
            // Until this runs, the power and system event handlers have no detection object to
            // drive.
            _deviceDetection = deviceDetection;
        }
    }
}
