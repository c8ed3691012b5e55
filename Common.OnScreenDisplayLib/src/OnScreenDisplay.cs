/*
 * Turns device callback notifications for DPI changes, DPI stage switches, profile switches and
 * lighting-pack switches into on-screen-display events. The constructor subscribes to the callback
 * services, so handlers are live as soon as the object exists. Each handler first returns silently
 * while the game manager reports a running game. It then resolves the device or data through the
 * configurator manager or the lighting resolver, and raises the matching event with names and
 * numbers ready for display. DPI events also carry the device's DPI minimum and maximum, fetched
 * on every change with a GetDPILimitsCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Configurator;
using Common.DeviceCallbacks;
using Common.GameManager;
using Common.GlobalAppSettingsLib;
using Common.Internal;
using Common.LightingLib;
using Common.ProfileLib;
using Contract.Common;
using Contract.DPILimitsLib;
using Contract.LightingEffectsLib;
using Contract.UISettingsLib;

namespace Common.OnScreenDisplayLib
{
    /// <summary>
    /// Carries the device display name, the new X and Y DPI, and the device's DPI minimum and
    /// maximum.
    /// </summary>
    public delegate void OnDPIChanged(string device, uint x, uint y, uint min, uint max);
    public delegate void OnProfileChanged(string device, string setting);
    public delegate void OnLightPacChanged(string setting);

    public class OnScreenDisplay : IOnScreenDisplay
    {
        readonly ITextLogger _logger;
        readonly IDPICallback _dpiCallback;
        readonly IProfileCallback _profileCallback;
        readonly ILightPacCallback _lightPacCallback;
        readonly IConfiguratorManager _configManager;
        readonly IDataLightingResolver _lightPacDataResolver;
        readonly IGlobalAppSettings _appSettings;
        readonly IGameManager _gameManager;
        readonly IFeatureManager _featureManager;
        readonly IEnumerable<IDeviceInstance> _deviceInstances;

        public event OnDPIChanged OnDPIChangedEvent;
        public event OnProfileChanged OnProfileChangedEvent;
        public event OnLightPacChanged OnLightPacChangedEvent;

        public OnScreenDisplay(ITextLogger logger, IDPICallback dpiCallback, IProfileCallback profileCallback, ILightPacCallback lightpacCallback, IConfiguratorManager configManager, IEnumerable<IDataLightingResolver> lightPacDataResolvers, IGlobalAppSettings appSettings, IGameManager gameManager, IFeatureManager featureManager, IEnumerable<IDeviceInstance> deviceInstances)
        {
            _logger = logger;
            _dpiCallback = dpiCallback;
            _profileCallback = profileCallback;
            _lightPacCallback = lightpacCallback;
            _configManager = configManager;
            // Keeps only the lighting resolver whose Id equals the Desktop_Studio resolver type;
            // if none matches, the field stays null.
            _lightPacDataResolver = lightPacDataResolvers.FirstOrDefault(resolver => resolver.Id == (int)LightingResolverType.Desktop_Studio);
            _appSettings = appSettings;
            _gameManager = gameManager;
            _featureManager = featureManager;
            _deviceInstances = deviceInstances;

            // Both DPI callbacks route to HandleDPIChange; the stage index from a stage switch is
            // not passed on.
            _dpiCallback.DPIChangeSREvent += _dpiCallback_DPIChangeSREvent;
            _dpiCallback.DPIStageSwitchSREvent += _dpiCallback_DPIStageSwitchSREvent;
            _profileCallback.ProfileSwitchSREvent += _profileCallback_ProfileSwitchSREvent;
            _lightPacCallback.LightPacSwitchSREvent += _lightPacCallback_LightPacSwitchSREvent;
        }

        private void _dpiCallback_DPIStageSwitchSREvent(long handle, int index, uint x, uint y)
        {
            HandleDPIChange(handle, x, y);
        }

        private void _dpiCallback_DPIChangeSREvent(long handle, uint x, uint y)
        {
            HandleDPIChange(handle, x, y);
        }

        private void HandleDPIChange(long handle, uint x, uint y)
        {
            // The null-conditional comparison treats a missing game manager as no game running, so
            // the event still fires.
            if (_gameManager?.IsGameRunning() == true)
            {
                return;
            }

            // The callback's handle is mapped to a configurator device; an unknown handle is
            // logged and the change dropped.
            var device = _configManager.FindDevice(handle);
            if(device == null)
            {
                _logger.Error(
                $"HandleDPIChange: Cannot find device.");
                return;
            }

            // Limits are queried again on every change, and the event is raised only when the
            // command succeeds.
            var getLimit = new GetDPILimitsCommand(_logger, device);
            if (_configManager.ExecuteCommand(getLimit))
            {
                // Example: a change to 1600 by 1600 on a device whose limits are 100 and 26000
                // raises (name, 1600, 1600, 100, 26000).
                OnDPIChangedEvent?.Invoke(GetDeviceName(device), x, y, getLimit.Result.Minimum, getLimit.Result.Maximum);
            }
            else
            {
                _logger.Error(
                    "HandleDPIChange: Failed to execute GetDPILimitsCommand command.");
            }
        }

        private void _profileCallback_ProfileSwitchSREvent(long handle, Guid guid)
        {
            if (_gameManager?.IsGameRunning() == true)
            {
                return;
            }

            // The profile is looked up by the callback's GUID on the device found for the handle;
            // if the command fails, profile stays null and the warning branch runs.
            var device = _configManager.FindDevice(handle);
            Profile profile = null;
            var command = new GetProfileCommand(_logger, device, guid);
            if (_configManager.ExecuteCommand(command))
            {
                profile = command.Result;
            }
            if (profile != null)
            {
                // This event uses the profile's own device name, not the paired name that
                // GetDeviceName can return.
                OnProfileChangedEvent?.Invoke(profile.Device.Name, profile.Name);
            }
            else
            {
                _logger.Warn("OnScreenDisplay: Profile not found.");
            }
        }

        private void _lightPacCallback_LightPacSwitchSREvent(Guid guid)
        {
            if (_gameManager?.IsGameRunning() == true)
            {
                return;
            }

            // Lighting-pack notifications are dropped entirely while the Chroma Studio global
            // setting is off.
            if (!_appSettings.GlobalSetting.IsChromaStudioEnabled)
            {
                return;
            }

            // The resolver receives a LightingEffects seeded with the GUID and mode "advanced" and
            // fills it in by reference.
            var lightpac = new LightingEffects
            {
                Guid = guid,
                Mode = "advanced"
            };

            if (!_lightPacDataResolver.Get(ref lightpac))
            {
                _logger.Error("LightPacSwitch: LightPac is not available.");
            }

            if (lightpac != null)
            {
                OnLightPacChangedEvent?.Invoke(lightpac.Name);
            }
            else
            {
                _logger.Warn("OnScreenDisplay: LighPac not found.");
            }
        }

        /// <summary>
        /// Returns the name to show for a device, or null when either the device or the instance
        /// list is missing.
        /// </summary>
        private string GetDeviceName(Device device)
        {
            if (device == null || _deviceInstances == null)
            {
                return null;
            }

            var name = device.Name;
            // The name is replaced only for devices that have the feature with this fixed GUID.
            if (_featureManager.HasFeature(device, Guid.Parse("C5811328-1532-4F10-8223-B67B43800B73")))
            {
                // Finds this device's own instance by Product_ID, Edition_ID and Name; a
                // Base_Product_ID of 0 on it allows a paired lookup.
                var dev = _deviceInstances.FirstOrDefault(x => x.Product_ID == device.Product_ID && x.Edition_ID == device.Edition_ID && x.Name == device.Name);
                if (dev != null && dev.Base_Product_ID == 0)
                {
                    // Example: for a device with Product_ID 10, an instance with Base_Product_ID
                    // 10 and dongle type supplies the name; otherwise device.Name is kept.
                    var paired = _deviceInstances.FirstOrDefault(x => x.Base_Product_ID == device.Product_ID);
                    if (paired != null && paired.Type == (uint)DeviceType.Dongle)
                    {
                        name = paired.Name;
                    }
                }
            }

            return name;
        }
    }
}
