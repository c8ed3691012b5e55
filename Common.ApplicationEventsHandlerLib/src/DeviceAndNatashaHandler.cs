/*
 * Reacts to account, update, device-detection, service-status, session, power and power-switch
 * events by pushing one of three configurator commands to connected devices: driver mode, device
 * settings or firmware mode. The constructor subscribes every handler, so the container must build
 * this singleton before any of these events can be handled. Two volatile flags are shared across
 * handlers. _bStorageInitialized blocks newly added devices until a full settings pass has run,
 * and is cleared whenever firmware mode is restored. _loginAttempt keeps TryLogin to one call
 * until a console disconnect or logoff resets it. Each per-device refresh wraps its command in
 * feature-mode Pre/Post notifications.
 */
using Common.Configurator;
using Common.DeviceCallbacks;
using Common.DeviceDetection;
using Common.GlobalShortcutsLib;
using Common.Host;
using Common.Internal;
using Common.LightingLib;
using Common.BrisaRia.Accounts;
using Common.BrisaRia.Updates;
using Contract.Central;
using Contract.Common;
using SimpleInjector;
using System;
using System.Linq;

namespace Common.ApplicationEventsHandlerLib
{
    public class DeviceAndNatashaHandler
    {
        private readonly ITextLogger _logger;
        private readonly IAccounts _accounts;
        private readonly IUpdates _updates;
        private readonly IDeviceDetection _deviceDetection;
        private readonly IChromaLightingState _chromaLighting;
        private readonly IThreadSafeList<ConnectedDevice> _connnectedDevices;
        private readonly IConfiguratorManager _configManager;
        private readonly IServiceStatus _serviceStatus;
        private readonly ISystemEvents _systemEvents;
        private readonly IProcessExtensions _processExt;
        private readonly Common.Feature.ModeLib.IFeatureModeEvents _featureEvents;
        private readonly ILightingEffectsManager _lightingEffectsManager;
        private readonly IPowerSettingsLightingState _powerSettingsLightingState;
        private readonly IGlobalShortcutsManager _globalShortcutsManager;
        private readonly IPowerSwitchCallback _powerSwitchCallback;
        private readonly IFeatureManager _featureManager;
        // Don't allow the first handle pass in since we get called twice during sync
        private volatile bool _bStorageInitialized;
        /// <summary>
        /// Set after TryLogin is called from either the service-start path or the session-logon
        /// path, so the other path skips its own login. Cleared on ConsoleDisconnect and
        /// SessionLogoff.
        /// </summary>
        private volatile bool _loginAttempt;

        public DeviceAndNatashaHandler(
            ITextLogger logger,
            IAccounts accounts,
            IUpdates updates,
            IDeviceDetection deviceDetection,
            IChromaLightingState chromaLighting,
            IThreadSafeList<ConnectedDevice> connectedDevices,
            IConfiguratorManager configManager,
            IServiceStatus serviceStatus,
            ISystemEvents systemEvents,
            IProcessExtensions processExt,
            Common.Feature.ModeLib.IFeatureModeEvents featureEvents,
            ILightingEffectsManager lightingEffectsManager,
            IPowerSettingsLightingState powerSettingsLightingState,
            IGlobalShortcutsManager globalShortcutsManager,
            IPowerSwitchCallback powerSwitchCallback,
            IFeatureManager featureManager)
        {
            this._logger = logger;
            this._accounts = accounts;
            this._updates = updates;
            this._deviceDetection = deviceDetection;
            this._chromaLighting = chromaLighting;
            this._connnectedDevices = connectedDevices;
            this._configManager = configManager;
            this._serviceStatus = serviceStatus;
            this._systemEvents = systemEvents;
            this._processExt = processExt;
            this._featureEvents = featureEvents;
            this._lightingEffectsManager = lightingEffectsManager;
            this._powerSettingsLightingState = powerSettingsLightingState;
            this._globalShortcutsManager = globalShortcutsManager;
            this._powerSwitchCallback = powerSwitchCallback;
            this._featureManager = featureManager;

            _accounts.OnInitLoadUserSettings += _accounts_OnInitLoadUserSettings;
            _accounts.OnPostLoadUserSettings += _accounts_OnPostLoadUserSettings;
            _accounts.PostLogoutComplete += _accounts_PostLogoutComplete;

            _updates.OnPrepareForUpdates += _updates_OnPrepareForUpdates;

            _deviceDetection.PostDeviceAdded += _deviceDetection_PostDeviceAdded;

            _serviceStatus.OnServiceStatusChangedEvent += _serviceStatus_OnServiceStatusChangedEvent;

            _systemEvents.OnSessionChangedEvent += _systemEvents_OnSessionChangedEvent;
            _systemEvents.OnPowerStatusChangedEvent += _systemEvents_OnPowerStatusChangedEvent;

            _powerSwitchCallback.PowerSwitchStateChangedEvent += _powerSwitchCallback_PowerSwitchStateChangedEvent;
        }

        /// <summary>
        /// Only a switch turning on (state true) does anything; turning off is ignored.
        /// </summary>
        private void _powerSwitchCallback_PowerSwitchStateChangedEvent(long handle, bool state)
        {
            if (state.Equals(false)) { return; }

            // Looks the handle up among connected devices; a handle with no match, or a match
            // without a Device, does nothing.
            var findDevice = _connnectedDevices.List.FirstOrDefault(x => x.Device.Handle.Equals(handle));
            if (findDevice?.Device != null)
            {
                // Driver mode and then settings are re-sent only when the device has the feature
                // with this GUID. A null feature manager counts as not having it.
                var bOverwriteModeOnRestore = this._featureManager?.HasFeature(findDevice.Device, Guid.Parse("C5811328-1532-4F10-8223-B67B43800B73")) ?? false;
                if (bOverwriteModeOnRestore)
                {
                    RefreshDriverMode(findDevice.Device);
                    RefreshDeviceSettings(findDevice.Device);
                }
            }
        }

        /// <summary>
        /// For any status except AccountLogout, puts every connected device into driver mode;
        /// settings are sent separately by OnPostLoadUserSettings.
        /// </summary>
        private void _accounts_OnInitLoadUserSettings(UserSettingsChangedEnum status)
        {
            if (status.Equals(UserSettingsChangedEnum.AccountLogout)) { return; }

            RefreshDriverMode();
        }
        private void _accounts_OnPostLoadUserSettings(UserSettingsChangedEnum status)
        {
            if (status.Equals(UserSettingsChangedEnum.AccountLogout)) { return; }

            _logger.Info("_accounts_OnPostLoadUserSettings: sending settings to device");
            // Besides sending settings to each device, this full pass sets _bStorageInitialized,
            // which allows PostDeviceAdded to start refreshing new devices.
            RefreshDeviceSettings();
        }

        private void _serviceStatus_OnServiceStatusChangedEvent(ServiceStatus status)
        {
            _logger.Debug($"_serviceStatus_OnServiceStatusChangedEvent {status}");

            if (status == ServiceStatus.BrisaRiaEnabled)
            {
                if (this._loginAttempt)
                {
                    _logger.Debug("OnServiceStatusChangedEvent: Login already attempted. Ignoring...");
                    return;
                }
                else
                {
                    // A user name of "SYSTEM" means no interactive user yet. Login is then left to
                    // the SessionLogon event, and _loginAttempt stays false so that event can
                    // still try.
                    var loggedUser = this._processExt?.LoggedInUser();
                    this._logger.Debug($"{loggedUser} is active during service startup.");
                    if (!loggedUser.Equals("SYSTEM"))
                    {
                        this._accounts.TryLogin();
                        this._loginAttempt = true;
                    }
                    else
                    {
                        this._logger.Warn("DeviceAndNatashaHandler: No logged-in user yet.");
                    }
                }
            }
            else if (status == ServiceStatus.DriverServiceEnabled)
            {
                // When the driver service becomes enabled, all devices are sent back to firmware
                // mode.
                RefreshFirmwareMode();
            }
        }

        private void _systemEvents_OnSessionChangedEvent(Microsoft.Win32.SessionSwitchReason reason)
        {
            // ConsoleDisconnect only clears the login flag so the next logon retries. SessionLock
            // restores firmware mode. SessionLogoff clears the flag and restores firmware mode.
            // Remote connects, remote disconnects and any unlisted reason are ignored.
            switch (reason)
            {
                case Microsoft.Win32.SessionSwitchReason.ConsoleDisconnect:
                    this._loginAttempt = false;
                    break;
                case Microsoft.Win32.SessionSwitchReason.SessionLock:
                    RefreshFirmwareMode();
                    break;
                case Microsoft.Win32.SessionSwitchReason.RemoteConnect:
                case Microsoft.Win32.SessionSwitchReason.RemoteDisconnect:
                    break;
                case Microsoft.Win32.SessionSwitchReason.SessionLogon:
                    if (this._loginAttempt)
                    {
                        this._logger.Debug("OnSessionChangedEvent: Login already attempted. Ignoring...");
                        return;
                    }
                    else
                    {
                        this._logger.Info("DeviceAndNatashaHandler: User has logged-in. Calling Natasha TryLogin routine.");
                        this._accounts.TryLogin();
                        this._loginAttempt = true;
                    }
                    break;
                case Microsoft.Win32.SessionSwitchReason.SessionLogoff:
                    this._logger.Debug("User has log off: Expect to login again...");
                    this._loginAttempt = false;
                    RefreshFirmwareMode();
                    break;
            }
        }

        private void _systemEvents_OnPowerStatusChangedEvent(Microsoft.Win32.PowerModes powerStatus)
        {
            // Only Suspend restores firmware mode; every other power mode is ignored.
            if (powerStatus == Microsoft.Win32.PowerModes.Suspend)
            {
                RefreshFirmwareMode();
            }
        }

        private void _updates_OnPrepareForUpdates(UpdatesEventArgs args)
        {
            _logger.Info("_updates_OnPrepareForUpdates: sending firmware mode to device.");
            RefreshFirmwareMode();
        }

        private void _accounts_PostLogoutComplete(LogoutAccountsEventArgs args)
        {
            _logger.Info("_accounts_PostLogoutComplete: sending firmware mode to device.");
            RefreshFirmwareMode();
        }

        private void _deviceDetection_PostDeviceAdded(DeviceDetection_EventArgs args)
        {
            // Example: after a session lock, RefreshFirmwareMode clears the flag. A device plugged
            // in afterwards is skipped here until a later OnPostLoadUserSettings pass sets the
            // flag again.
            if (!_bStorageInitialized)
            {
                _logger.Info("_deviceDetection_PostDeviceAdded: First sync not done yet.");
                return;
            }

            // Uses the same order as the login path: driver mode first, then settings.
            RefreshDriverMode(args.Device);

            RefreshDeviceSettings(args.Device);
        }

        private void RefreshDeviceSettings()
        {
            foreach (ConnectedDevice dev in _connnectedDevices.List)
            {
                this.RefreshDeviceSettings(dev.Device);
            }
            // Set once the loop ends, even if some devices failed or were skipped because no user
            // is logged in.
            _bStorageInitialized = true;
        }

        private void RefreshDriverMode()
        {
            foreach (ConnectedDevice dev in _connnectedDevices.List)
            {
                this.RefreshDriverMode(dev.Device);
            }
        }

        private void RefreshFirmwareMode()
        {
            // Cleared first, so device-added events are ignored from this point until settings are
            // loaded again.
            _bStorageInitialized = false;
            // Power-settings lighting state is reset and the active Chroma engine is disabled
            // before any device is returned to firmware mode. Both calls are skipped if the
            // dependency is null.
            _powerSettingsLightingState?.ResetState();
            _chromaLighting?.DisableActiveEngine();

            foreach (ConnectedDevice dev in _connnectedDevices.List)
            {
                RefreshFirmwareMode(dev.Device);
            }
        }

        private void RefreshDeviceSettings(Device device)
        {
            // Only an explicit false from IsLoggedInUser(false) skips the device. If _accounts is
            // null the comparison is false, so the refresh continues.
            if (this._accounts?.IsLoggedInUser(false) == false)
            {
                this._logger.Info("RefreshDeviceSetting: No user logged-in");
                return;
            }

            // Lighting effects are refreshed before the settings command and regardless of its
            // outcome.
            this._lightingEffectsManager?.RefreshLightingEffects(device);
            
            // The bool returned by ExecuteCommand is the only success signal. The failure log
            // reports the device handle, while the success log reports the product id.
            if (_configManager.ExecuteCommand(new RefreshSettingsCommand(this._logger, device)))
            { 
                _logger.Info($"Settings refreshed for device pid:{device.Product_ID}"); 
            }
            else 
            {
                _logger.Error($"RefreshDeviceSetting: Failed to execute feature mode command pid: {device.Handle}.");
            }
        }

        private void RefreshDriverMode(Device device)
        {
            // The Pre hook always runs, but PostDriverMode runs only when the command succeeds.
            // Listeners can therefore see a Pre with no matching Post.
            _featureEvents?.PreDriverMode(device);

            if (_configManager.ExecuteCommand(new RefreshDriverCommand(this._logger, device)))
            {
                _featureEvents?.PostDriverMode(device);
                _logger.Info($"Driver mode refreshed for device pid:{device.Product_ID}");
            }
            else
            {
                _logger.Error($"RefreshDriverMode: Failed to execute driver mode command pid: {device.Handle}.");
            }
        }

        private void RefreshFirmwareMode(Device device)
        {
            // The Pre hook always fires here as well, while PostFirmwareMode follows only a
            // successful command.
            _featureEvents?.PreFirmwareMode(device);

            if (_configManager.ExecuteCommand(new RefreshFirmwareCommand(this._logger, device)))
            { 
                _featureEvents?.PostFirmwareMode(device);
                _logger.Info($"Firmware mode refreshed for device pid:{device.Product_ID}");
            }
            else 
            {
                _logger.Error($"RefreshFirmwareMode: Failed to execute feature mode command pid: {device.Handle}.");
            }
        }
    }
}
