/*
 * Switches the LEDs of connected devices off and back on when the display changes power state or
 * the user goes idle, and passes power-mode and battery-percentage notifications on to its own
 * events. Display events drive one path, which records per-device state in a sleep-resume
 * dictionary. Idle times reported through SetLastInputInfo drive a second path with its own
 * dictionary. ResetState turns the LEDs back on for any device flagged in either dictionary. Both
 * paths act only on devices that have the LED power state, LED power settings and feature mode
 * features, and they send every change as a command through the configurator manager. A flag
 * changes only when its command succeeds, so a failed command is tried again on the next matching
 * event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Configurator;
using Common.DeviceDetection;
using Common.Internal;
using Common.LightingLib;
using Common.BrisaRia.Accounts;
using Common.PowerSettingsHandlerLib;
using Common.BrisaRia;
using Contract.Feature.Mode;
using Contract.LedPowerSettingsLib;
using Contract.LedPowerStateLib;
using Microsoft.Win32;
using SimpleInjector;
using SimpleInjector.Packaging;
using Common.Host;

namespace Common.PowerSettingsHandlerLib
{
    /// <summary>
    /// Both dictionaries are keyed by device handle and hold true while this class has turned that
    /// device's LEDs off.
    /// </summary>
    public class PowerSettingsHandler : IUserLastInputInfo, IPowerSettingsLightingState, ISystemPowerManager
    {
        // ***** Members *****//
        private readonly ITextLogger _logger;
        private readonly IConfiguratorManager _configManager;
        private readonly IFeatureManager _featureManager;
        private readonly ISystemEvents _events;
        private readonly IEnumerable<IDataFeatureResolver<LedPowerSettings>> _ledPowerSettingsResolvers;
        private readonly IThreadSafeList<ConnectedDevice> _devices;
        private readonly IAccounts _accounts;
        /// <summary>
        /// Maps a device handle to true while its LEDs are off because the display went off.
        /// Entries are added the first time a device is seen and are never removed here.
        /// </summary>
        private Dictionary<Int64, Boolean> _dictSleepResume = new Dictionary<Int64, Boolean>();
        /// <summary>
        /// Maps a device handle to true while its LEDs are off because of idle time. It is kept
        /// apart from the display flags so each path undoes only its own change, while ResetState
        /// clears both.
        /// </summary>
        private Dictionary<Int64, Boolean> _dictSleepIdle = new Dictionary<Int64, Boolean>();
        public event OnPowerStatusUpdate PowerStatusUpdateEvent;
        public event OnBatteryPercentageUpdate BatteryPercentageUpdateEvent;
        /// <summary>
        /// Asked before each idle switch, and a true result exempts the device. With several
        /// subscribers the delegate call returns the last one's result, and with none the device is
        /// not exempted.
        /// </summary>
        public event CheckBatteryLevelFeatureStatus BatteryLevelFeatureStatusEvent;

        /// <summary>
        /// A time above 60 starts the idle path and a time below 6 ends it, so 61 may switch LEDs
        /// off and 5 may switch them back on. Values from 6 to 60 change nothing, which keeps the
        /// LEDs from toggling around a single threshold. The method returns true in every case.
        /// </summary>
        public bool SetLastInputInfo(uint time)
        {

            if (time > 60)
            {
                DoSleepIdle(true, time);
            }

            if (time < 6)
            {
                DoSleepIdle(false, time);
            }

            return true;
        }

        /// <summary>
        /// Subscribes to the system events during construction, so display, power and battery
        /// changes reach this instance for as long as the event source holds it.
        /// </summary>
        public PowerSettingsHandler(ITextLogger logger, IConfiguratorManager configManager, IFeatureManager featureManager, ISystemEvents events, IEnumerable<IDataFeatureResolver<LedPowerSettings>> ledPowerSettingsResolvers, IThreadSafeList<ConnectedDevice> devices, IAccounts accounts)
        {
            _logger = logger;
            _configManager = configManager;
            _featureManager = featureManager;
            _events = events;
            _ledPowerSettingsResolvers = ledPowerSettingsResolvers;
            _devices = devices;
            _accounts = accounts;
            _events.OnDisplayStateChangedEvent += _events_OnDisplayStateChangedEvent;
            _events.OnPowerStatusChangedEvent += _events_OnPowerStatusChangedEvent;
            _events.OnBatteryPercentageChangedEvent += _events_OnBatteryPercentageChangedEvent;
        }

        private void _events_OnDisplayStateChangedEvent(DisplayStatus status)
        {
            switch (status)
            {
                case DisplayStatus.POWERDISPLAY_ON:
                    DoSleepResume(false);
                    break;
                case DisplayStatus.POWERDISPLAY_OFF:
                    DoSleepResume(true);
                    break;
                case DisplayStatus.POWERDISPLAY_DIM:
                    // Both ON and dim events trigger the resume path here. Lighting switched
                    // off at display-off comes back on the following ON or dim event or through
                    // ResetState.
                    DoSleepResume(false);
                    break;
                // An unknown panel status leaves the LED state as it is.
                case DisplayStatus.UNKNOW_PANEL_STATUS:
                    break;
            }
        }

        /// <summary>
        /// Display path: bSleep true turns LEDs off and false restores them. For each device it
        /// acts only when the recorded flag differs from bSleep, so repeated OFF or ON events send
        /// no extra commands.
        /// </summary>
        private void DoSleepResume(bool bSleep)
        {
            // A null accounts service does not block this method, because null == false evaluates
            // to false. Only an explicit not-logged-in answer returns early.
            if (_accounts?.IsLoggedInUser() == false)
                return;
            foreach (var connected_device in _devices.List)
            {
                if (!_featureManager.HasFeature(connected_device.Device, LedPowerState._id) ||
                    !_featureManager.HasFeature(connected_device.Device, LedPowerSettings._id) ||
                    !_featureManager.HasFeature(connected_device.Device, FeatureMode._id))
                    continue;
                // A new device starts as not switched off, so a first ON event sends nothing and a
                // first OFF event may switch it off.
                if (!_dictSleepResume.ContainsKey(connected_device.Device.Handle))
                {
                    _dictSleepResume[connected_device.Device.Handle] = false;
                }

                if (_dictSleepResume[connected_device.Device.Handle] != bSleep)
                {
                    if(bSleep) { 
                        var lps = new LedPowerSettings
                        {
                            Device = connected_device.Device
                        };

                        // Settings come from the resolver whose Id matches the product ID, or else
                        // from the resolver with Id 0.
                        var resolved = _ledPowerSettingsResolvers.FirstOrDefault(x => x.Id == connected_device.Device.Product_ID);
                        if (resolved == null)
                            resolved = _ledPowerSettingsResolvers.FirstOrDefault(x => x.Id == 0);

                        // LEDs go off only when the settings read succeeds and DisplayState is
                        // non-zero. Otherwise the flag stays false and the next OFF event tries
                        // again.
                        if (resolved.Get(ref lps) && lps.DisplayState != 0)
                        {
                            var state = new LedPowerState
                            {
                                Device = connected_device.Device,
                                State = 0
                            };

                            // The flag becomes true only after the command succeeds, so after a
                            // failure the device is tried again on a later event.
                            if (_configManager.ExecuteCommand(new LedStateCommand(_logger, state)))
                            {
                                _dictSleepResume[connected_device.Device.Handle] = true;
                            }
                            else
                            {
                                _logger.Error("DoSleep: Failed to turn off led state");
                            }
                        }
                    }

                    else { 
                        // Resume sends a refresh of the device's settings rather than an explicit
                        // on state. The flag is cleared only when that refresh succeeds.
                        if (!_configManager.ExecuteCommand(new RefreshSettingsCommand(_logger,
                        connected_device.Device)))
                        {
                            _logger.Error("DoSleep: Failed to execute feature mode command.");
                        }
                        else
                        {
                            _dictSleepResume[connected_device.Device.Handle] = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Idle path. It follows the pattern of DoSleepResume but keeps its own flags and adds a
        /// battery-based exemption and a time threshold. Waking restores the LED with an explicit
        /// on state instead of a settings refresh.
        /// </summary>
        private void DoSleepIdle(bool bSleep, uint time)
        {
            if (_accounts?.IsLoggedInUser() == false)
            {
                return;
            }

            // A wake report with no device flagged as idle-off returns before the device loop,
            // since there is nothing to undo.
            if (!bSleep && !_dictSleepIdle.ContainsValue(true))
            {
                return;
            }

            foreach (var connected_device in _devices.List)
            {
                if (!_featureManager.HasFeature(connected_device.Device, LedPowerState._id) ||
                    !_featureManager.HasFeature(connected_device.Device, LedPowerSettings._id) ||
                    !_featureManager.HasFeature(connected_device.Device, FeatureMode._id))
                    continue;
                // An exempted device is skipped before its flag is touched. If it was already
                // switched off, it stays off until ResetState runs or a wake report arrives after
                // the exemption ends.
                if (BatteryLevelFeatureStatusEvent?.Invoke() ?? false)
                    continue;
                if (!_dictSleepIdle.ContainsKey(connected_device.Device.Handle))
                {
                    _dictSleepIdle[connected_device.Device.Handle] = false;
                }

                if (_dictSleepIdle[connected_device.Device.Handle] != bSleep)
                {
                    if(bSleep) { 
                        var lps = new LedPowerSettings
                        {
                            Device = connected_device.Device
                        };

                        var resolved = _ledPowerSettingsResolvers.FirstOrDefault(x => x.Id == connected_device.Device.Product_ID);
                        if (resolved == null)
                            resolved = _ledPowerSettingsResolvers.FirstOrDefault(x => x.Id == 0);

                        // IdleStateValue is the device's own threshold and is compared with the
                        // reported time. With IdleStateValue 120, a report of 90 leaves the LEDs
                        // on, and a later report of 130 switches them off.
                        if (resolved.Get(ref lps) && lps.IdleState != 0 && lps.IdleStateValue <= time)
                        {
                            var state = new LedPowerState
                            {
                                Device = connected_device.Device,
                                State = 0 // Off LED
                            };

                            if (_configManager.ExecuteCommand(new LedStateCommand(_logger, state)))
                            {
                                _dictSleepIdle[connected_device.Device.Handle] = true;
                            }
                            else
                            {
                                _logger.Error("DoSleep: Failed to turn off led state");
                            }
                        }
                    }
                    else if(_dictSleepIdle.ContainsKey(connected_device.Device.Handle) && _dictSleepIdle[connected_device.Device.Handle]){
                        var state = new LedPowerState
                        {
                            Device = connected_device.Device,
                            State = 1 // On LED
                        };

                        if (_configManager.ExecuteCommand(new LedStateCommand(_logger, state)))
                        {
                            _dictSleepIdle[connected_device.Device.Handle] = false;
                        }
                        else
                        {
                            _logger.Error("DoSleep: Failed to execute feature mode command.");
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Turns LEDs back on for every feature-capable device flagged by either path, sending one
        /// on command that covers both flags. Devices with neither flag set get no command. Unlike
        /// the two paths, this method has no logged-in check. It returns true even when commands
        /// fail, and devices whose command failed keep their flags.
        /// </summary>
        public bool ResetState()
        {
            foreach (var connected_device in _devices.List)
            {
                if (!_featureManager.HasFeature(connected_device.Device, LedPowerState._id) ||
                    !_featureManager.HasFeature(connected_device.Device, LedPowerSettings._id) ||
                    !_featureManager.HasFeature(connected_device.Device, FeatureMode._id))
                    continue;
                var bSleepIdle = false;
                var bSleepResume = false;
                if (_dictSleepIdle.ContainsKey(connected_device.Device.Handle))
                {
                    bSleepIdle = _dictSleepIdle[connected_device.Device.Handle];
                }

                if (_dictSleepResume.ContainsKey(connected_device.Device.Handle))
                {
                    bSleepResume = _dictSleepResume[connected_device.Device.Handle];
                }

                if (!bSleepIdle && !bSleepResume)
                    continue;

                var state = new LedPowerState
                {
                    Device = connected_device.Device,
                    State = 1
                };

                // Only the flags that were set are cleared, and only when the command succeeds.
                if (_configManager.ExecuteCommand(new LedStateCommand(_logger, state))) { 
                    if(bSleepIdle)
                        _dictSleepIdle[connected_device.Device.Handle] = false;
                    if (bSleepResume)
                        _dictSleepResume[connected_device.Device.Handle] = false;
                }
                else
                {
                    _logger.Error("ResetState: Failed to execute feature mode command.");
                }
            }

            return true;
        }

        /// <summary>
        /// Passes the system notification unchanged to subscribers of this class's event. Nothing
        /// is sent when no subscriber is attached.
        /// </summary>
        private void _events_OnPowerStatusChangedEvent(PowerModes powerStatus)
        {
            PowerStatusUpdateEvent?.Invoke(powerStatus);
        }

        private void _events_OnBatteryPercentageChangedEvent(uint percentage)
        {
            BatteryPercentageUpdateEvent?.Invoke(percentage);
        }
    }


    /// <summary>
    /// Configurator command that sets one device's LED power state. CanExecute accepts a
    /// configurator that has the LED power state feature and lists the target device, and Execute
    /// writes the state through a resolver and stores the outcome in Result.
    /// </summary>
    public class LedStateCommand : IConfiguratorCommand<LedPowerState, bool>
    {
        /// <summary>
        /// Stays false until Execute gets a successful Set, so Result is false for a command that
        /// never ran or that failed.
        /// </summary>
        private bool _result = false;
        private readonly ITextLogger _logger;
        private readonly LedPowerState _lps;

        public LedStateCommand(ITextLogger logger, LedPowerState lps)
        {
            _logger = logger;
            _lps = lps;
            Error = String.Empty;
        }


        public string Error { get; set; }
        public bool Result => _result;


        /// <summary>
        /// Error is set here only for a null configurator. A configurator that lacks the feature or
        /// the device returns false without logging, unless Error already holds a message from an
        /// earlier call.
        /// </summary>
        public bool CanExecute(BaseConfigurator configurator)
        {
            if (configurator != null)
            {
                if (_lps != null && configurator.HasFeature(LedPowerState._id))
                {
                    // A device matches when its Equals returns true for the state's Device.
                    foreach (var device in configurator.Devices)
                    {
                        if (device.Equals(_lps.Device))
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                Error = "Configurator is null";
            }
            if (!string.IsNullOrEmpty(Error))
            {
                _logger.Error(Error);
            }
            return false;
        }

        /// <summary>
        /// A null resolver or a null state sets an error and leaves Result unchanged.
        /// </summary>
        public void Execute(IFeatureResolver<LedPowerState> resolver)
        {
            if (resolver != null && _lps != null)
            {
                var result = resolver.Set(_lps);
                if (!result)
                {
                    Error = $"Set failed for {_lps}.";
                }

                _result = result;
            }
            else
            {
                Error = "Resolver or Profile is null";
            }
            if (!string.IsNullOrEmpty(Error))
            {
                _logger.Error(Error);
            }
        }
    }

}
