/*
 * Turns inter-device events into device changes. A guid event is matched against the groups stored
 * by Register and, by the group's type, switches the profile or keymap of the device found by the
 * group's PID through the profile and keymap callbacks. A DPI event finds its device by PID and
 * either steps the active DPI stage up or down or applies a temporary clutch DPI, reading and
 * writing device state through Get and Put commands run by the configurator manager. The clutch
 * dictionary, keyed by device handle, carries the pre-clutch DPI from press to release, and DPI
 * changes are reported through the inter-device DPI callback.
 */
using System;
using Common.Configurator;
using Common.Internal;
using Common.DeviceCallbacks;
using System.Runtime.Remoting.Contexts;
using System.Collections.Concurrent;
using Contract.DPIStagesLib;
using Contract.MappingsLib;
using Contract.Common;
using Contract.DPILib;

namespace Common.InterDeviceHandlerLib
{
    public class InterDeviceHandler : IRegisterInterDeviceGroup
    {
        private readonly ITextLogger _logger;
        private readonly IInterDeviceCallback _interdeviceCallback;
        /// <summary>
        /// Filled only by Register and searched on each guid event; the constructor receives the
        /// GlobalInterDeviceList, which the package registers as a singleton.
        /// </summary>
        private readonly ThreadSafeList<InterDeviceGroup> _interdeviceGroups;
        private readonly IConfiguratorManager _manager;
        private readonly IProfileCallback _profileCallback;
        private readonly IKeymapSwitchCallback _keymapSwitchCallback;
        private readonly IInterDeviceDPICallback _interDeviceDPICallback;

        /// <summary>
        /// Dictionary used to store dpi values pre clutch
        /// </summary>
        private readonly ConcurrentDictionary<long, DPI> _dpiClutchDictionary;

        /// <summary>
        /// Initializes the InterDeviceHandler.
        /// </summary>
        public InterDeviceHandler(
            ITextLogger logger,
            IInterDeviceCallback interdeviceCallback,
            GlobalInterDeviceList interdeviceGroups,
            IConfiguratorManager manager,
            IProfileCallback profileCallback,
            IKeymapSwitchCallback keymapSwitchCallback,
            IInterDeviceDPICallback interDeviceDPICallback
            )
        {
            _logger = logger;
            _interdeviceCallback = interdeviceCallback;
            _interdeviceGroups = interdeviceGroups;
            _manager = manager;
            _profileCallback = profileCallback;
            _keymapSwitchCallback = keymapSwitchCallback;
            _interDeviceDPICallback = interDeviceDPICallback;
            // Both handlers are attached here, so the handler starts reacting to events as soon as
            // it is constructed.
            _interdeviceCallback.InterDeviceEvent += OnInterDevice;
            _interdeviceCallback.InterDeviceDPIEvent += _interdeviceCallback_InterDeviceDPIEvent;
            _dpiClutchDictionary = new ConcurrentDictionary<long, DPI>();
        }

        /// <summary>
        /// Callback for inter device command
        /// </summary>
        private void OnInterDevice(long handle, Guid guid)
        {
            // An empty guid is rejected before any search.
            if (guid == Guid.Empty)
            {
                _logger.Error("OnInterDevice: Guid is empty.");
                return;
            }

            try
            {
                InterDeviceGroup grp = null;
                // Linear search where the first match wins, so if a guid was registered twice,
                // only the earlier group is used.
                foreach (var item in _interdeviceGroups.List)
                {
                    if (item.Guid.Equals(guid))
                    {
                        grp = item;
                        _logger.Info($"OnInterDevice: InterDeviceGroup found.");
                        break;
                    }
                }

                // An unknown guid is ignored without logging.
                if (grp == null)
                {
                    return;
                }

                // Only the two switch types act here; sensitivity types arrive through the DPI
                // event instead.
                switch (grp.InterDeviceType)
                {
                case InterDeviceType.SwitchProfile:
                    DoSwitchProfile(grp);
                    break;
                case InterDeviceType.SwitchKeymap:
                    DoSwitchKeymap(grp);
                    break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the lookup or the callbacks are logged and not rethrown to the
                // event source.
                _logger.Error($"OnInterDevice: {ex.Message}");
            }
        }

        /// <summary>
        /// Callback for dpi switch
        /// </summary>
        private void _interdeviceCallback_InterDeviceDPIEvent(uint pid, InterDeviceType type, uint x, uint y)
        {
            // Any type other than the three sensitivity cases below is ignored once the device is
            // found.
            var device = _manager.FindDeviceByPid(pid);
            if (device == null)
            {
                _logger.Error("_interdeviceCallback_InterDeviceDPIEvent: device is null.");
                return;
            }

            switch (type)
            {
            case InterDeviceType.SensitivityStageUp:
            case InterDeviceType.SensitivityStageDown:
                DoDPIStageSwitch(device, type);
                break;
            case InterDeviceType.SensitivityClutch:
                DoDPIClutch(device, x, y);
                break;
            }
        }

        /// <summary>
        /// dpi clutch
        /// </summary>
        private void DoDPIClutch(Device device, uint x, uint y)
        {
            // Set only after a Put succeeds, so the DPI callback fires only for applied changes.
            bool changed = false;

            // Clutch released
            if (x == 0 && y == 0)
            {
                DPI original;
                // A release with no saved entry for this handle does nothing and sends no
                // notification. Removing the entry atomically means repeated releases restore the
                // original at most once.
                if (_dpiClutchDictionary.TryRemove(device.Handle, out original))
                {
                    original.Device = device;
                    var command = new PutActiveDPICommand(_logger, original);
                    if (!_manager.ExecuteCommand(command))
                    {
                        _logger.Error($"Failed to execute dpi put command: {command.Error}");
                        return;
                    }

                    // x and y are replaced so the callback reports the restored DPI. Example:
                    // 1600x1600 saved on press, release arrives as 0,0, so 1600x1600 is put back
                    // and reported.
                    x = original.X;
                    y = original.Y;
                    changed = true;
                }
            }
            // Clutch pressed
            else
            {
                // Get active dpi
                var command = new GetActiveDPICommand(_logger, device);
                if (!_manager.ExecuteCommand(command))
                {
                    _logger.Error($"Failed to execute dpi get command: {command.Error}");
                    return;
                }
                var active = command.Result;
                if (active == null)
                {
                    _logger.Error("Failed to get active dpi");
                    return;
                }

                // The Device is attached so the saved copy can target this device when restored on
                // release.
                active.Device = device;

                // Add to clutch dictionary
                if (_dpiClutchDictionary.TryAdd(device.Handle, active))
                {
                    // Copies the active DPI and overrides both axes; Independent is true when they
                    // differ, e.g. x=400, y=800.
                    var dpi = new DPI(active);
                    dpi.X = x;
                    dpi.Y = y;
                    dpi.Independent = x != y;
                    var putcommand = new PutActiveDPICommand(_logger, dpi);
                    if (!_manager.ExecuteCommand(putcommand))
                    {
                        // On failure the saved entry stays, so a later release still restores the
                        // original.
                        _logger.Error($"Failed to execute dpi put command: {putcommand.Error}");
                        return;
                    }

                    changed = true;
                }
            }

            if (changed)
                _interDeviceDPICallback.InterDeviceDPIChange(device.Handle, x, y);
        }

        /// <summary>
        /// Executes the Up and Down dpi stage switch
        /// </summary>
        private void DoDPIStageSwitch(Device device, InterDeviceType type)
        {
            // Get the current dpi stages
            var command = new GetActiveDPIStagesCommand(_logger, device);
            // If the Get command fails, nothing is logged and no change is made.
            if(_manager.ExecuteCommand(command))
            {
                var dpistages = command.Result;
                if (dpistages == null)
                {
                    _logger.Error("Failed to retrieve active dpi stages.");
                    return;
                }
                dpistages.Device = device;
                // Steps one stage without wrapping. Example: with 5 stages, Active 2 becomes 3 on
                // up or 1 on down, and Active 0 on down becomes -1, which the range check rejects
                // before anything is written.
                dpistages.Active = type == InterDeviceType.SensitivityStageUp ? dpistages.Active + 1 : dpistages.Active - 1;

                // Check if new stage is valid
                if (dpistages.Active < 0 || dpistages.Active >= dpistages.Stages.Count)
                {
                    _logger.Error($"New active dpi stages is out of range.");
                    return;
                }

                // A disabled target stage stops the switch before any Put, so stepping does not
                // skip past it.
                var dpistage = dpistages.Stages[dpistages.Active];

                // Check if new stage is active
                if (dpistage.Active == false)
                {
                    _logger.Warn($"New active dpi stage is disabled.");
                    return;
                }

                // Set the new active stage
                var putstagescommand = new PutActiveDPIStagesCommand(_logger, dpistages);
                // The stage index is written before the DPI values; if the DPI Put then fails, the
                // new index stays stored and the callback is skipped.
                if (!_manager.ExecuteCommand(putstagescommand))
                {
                    _logger.Error($"Failed to execute dpi stages put command: {putstagescommand.Error}");
                    return;
                }

                // The active DPI is set from the chosen stage's own values.
                var dpi = new DPI()
                {
                    Device = device,
                    X = dpistage.X,
                    Y = dpistage.Y,
                    Independent = dpistage.Independent,
                };
                var dpicommand = new PutActiveDPICommand(_logger, dpi);
                if (!_manager.ExecuteCommand(dpicommand))
                {
                    _logger.Error($"Failed to execute dpi put command: {dpicommand.Error}");
                    return;
                }

                // Call the callback
                _interDeviceDPICallback.InterDeviceDPIStageSwitch(device.Handle, dpistages.Active, dpistage.X, dpistage.Y);
            }
        }

        /// <summary>
        /// Executes the switch keymap command
        /// </summary>
        private void DoSwitchKeymap(InterDeviceGroup grp)
        {
            // The profile switch uses the group's ProfileGuid and runs before the keymap switch,
            // which uses the group's own Guid. Either callback may be absent.
            var device = _manager.FindDeviceByPid(grp.PID);
            if (device == null)
            {
                _logger.Error("DoSwitchKeymap: device not found.");
                return;
            }

            if (_profileCallback != null)
            {
                _profileCallback.ProfileSwitch(device.Handle, grp.ProfileGuid);
            }
            if (_keymapSwitchCallback != null)
            {
                _keymapSwitchCallback.KeymapSwitch(device.Handle, grp.Guid);
            }
        }

        /// <summary>
        /// Executes the switch profile command
        /// </summary>
        private void DoSwitchProfile(InterDeviceGroup grp)
        {
            // Here the group's own Guid is passed as the profile identifier.
            var device = _manager.FindDeviceByPid(grp.PID);
            if (device == null)
            {
                _logger.Error("DoSwitchProfile: device not found.");
                return;
            }

            if (_profileCallback != null)
            {
                _profileCallback.ProfileSwitch(device.Handle, grp.Guid);
            }
        }

        /// <summary>
        /// Register the item 
        /// </summary>
        public bool Register(InterDeviceGroup item)
        {
            // Only the two switch types are stored; other types are dropped yet still return true.
            // There is no duplicate check, so the same group can be added twice.
            if (item.InterDeviceType == InterDeviceType.SwitchProfile || item.InterDeviceType == InterDeviceType.SwitchKeymap)
            {
                _interdeviceGroups.Add(item);
            }

            return true;
        }
    }
}
