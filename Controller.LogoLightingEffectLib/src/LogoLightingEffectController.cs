/*
 * Exposes logo lighting effects over Web API and reapplies each device's saved effect when a
 * device is added or user settings load. A put request runs the factory's put command, which sets
 * the effect on the device. It caches the item by device handle in a static dictionary shared by
 * all controller instances, and on success writes it to server storage under the profile's feature
 * path. Get by handle reads only that cache. The restore path reads the same storage location for
 * the device's current profile and runs the same put command. Event handlers are attached once per
 * process, guarded by a static flag.
 */
namespace Controller.LogoLightingEffectLib
{
    using Common.Configurator;
    using Common.DeviceDetection;
    using Common.GlobalAppSettingsLib;
    using Common.Host;
    using Common.Internal;
    using Common.LightingLib;
    using Common.BrisaRia.Accounts;
    using Common.Storage;
    using Contract.Central;
    using Contract.Common;
    using Contract.LogoLightingEffectLib;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Reflection;
    using System.Web.Http;
    using System.Xml.Serialization;
    using Controller.BaseController;
    using Common.ProfileLib;
    using Microsoft.Win32;

    public class LogoLightingEffectController : BaseBasicFeatureController<LogoLightingEffectCommandFactory>
    {
        /// <summary>
        /// Static, so every controller instance sees the last effect put for each device handle;
        /// reads and writes lock on the dictionary itself.
        /// </summary>
        private static IDictionary<long, LogoLightingEffect> _devices = new Dictionary<long, LogoLightingEffect>();
        private readonly IGlobalAppSettings _appSettings;
        private IDataLogoLightingResolver _lightResolver = null;
        private IServerWriter _serverStorage = null;
        private Utility _util = null;
        private object _lock = new object();
        private IDeviceDetection _deviceDetection = null;
        private IThreadSafeList<ConnectedDevice> _connectedDevices = null;
        private IDataProfileResolver _profile = null;
        private IEnumerable<IDataProfileResolver> _profileResolvers = null;
        /// <summary>
        /// Static, so only the first controller constructed subscribes to the account and device
        /// detection events and later instances add no duplicate handlers.
        /// </summary>
        private static bool IsLoaded = false;
        private ISystemEvents _sysEvents = null;
        private IFeatureManager _featureManager = null;
        private readonly IAccounts _account = null;

        public LogoLightingEffectController(ITextLogger logger, IConfiguratorManager manager, IFeatureManager featureManager, ICommandFactory<LogoLightingEffectCommandFactory> factory, IServerWriter serverStorage, Utility util, IDeviceDetection deviceDetection, ISystemEvents sysEvents,
            IThreadSafeList<ConnectedDevice> devices, IEnumerable<IDataProfileResolver> profileResolvers, IDataLogoLightingResolver lightResolver, IGlobalAppSettings appSettings, IAccounts account) : base(logger, manager, factory)
        {
            _serverStorage = serverStorage;
            _util = util;
            _deviceDetection = deviceDetection;
            _connectedDevices = devices;
            _profileResolvers = profileResolvers;
            _sysEvents = sysEvents;
            _lightResolver = lightResolver;
            // The resolver with Id 0 supplies a device's current profile; if none matches,
            // _profile stays null and SetLastQuickEffect restores nothing.
            _profile = profileResolvers.FirstOrDefault(resolver => resolver.Id == 0);
            _appSettings = appSettings;
            _account = account;

            _featureManager = featureManager;

            if (!IsLoaded)
            {
                // The handlers are bound to this first instance, so its injected services serve
                // every later restore triggered by these events.
                _account.OnPreLoadUserSettings += _account_OnPreLoadUserSettings;
                if (_deviceDetection != null)
                {
                    _deviceDetection.PostDeviceAdded += _deviceDetection_DeviceAdded;
                }

                IsLoaded = true;
            }
        }

        void _account_OnPreLoadUserSettings(UserSettingsChangedEnum status)
        {
            // An UPDATING status is ignored; any other status restores effects, but only while at
            // least one device is connected.
            if (status.Equals(UserSettingsChangedEnum.UPDATING)) return;
            if (_connectedDevices.Count > 0)
            {
                ApplyEffectsForFirstTime();
            }
        }

        /// <summary>
        /// On resume with a logged-in user, reapplies the stored effect to every connected device
        /// unless IsChromaStudioEnabled is set.
        /// </summary>
        void _sysEvents_OnPowerStatusChangedEvent(PowerModes powerStatus)
        {
            if (powerStatus == PowerModes.Resume && _account.IsLoggedInUser(false))
            {
                if (_appSettings.GlobalSetting.IsChromaStudioEnabled) return;
                foreach (Device device in _connectedDevices.List.Select(x => x.Device))
                {
                    SetLastQuickEffect(device);
                }
            }
        }

        private void ApplyEffectsForFirstTime()
        {
            if (!_appSettings.GlobalSetting.IsChromaStudioEnabled)
            {
                // Devices whose Device is null are skipped.
                foreach (ConnectedDevice connectedDevice in _connectedDevices.List)
                {
                    if (connectedDevice.Device != null)
                    {
                        SetLastQuickEffect(connectedDevice.Device);
                    }
                }
            }
        }

        private void _deviceDetection_DeviceAdded(DeviceDetection_EventArgs args)
        {
            if ((args.Device != null) && _account.IsLoggedInUser(false))
            {
                if (!_appSettings.GlobalSetting.IsChromaStudioEnabled)
                {
                    SetLastQuickEffect(args.Device);
                }
            }
        }

        /// <summary>
        /// Restores a device's saved effect. It returns early unless the device has the logo
        /// lighting feature, the Id 0 profile resolver yields a profile with a non-empty ProfileId,
        /// and storage holds an effect for that profile. Only then does it run the put command.
        /// </summary>
        private void SetLastQuickEffect(Device device)
        {
            if (!_featureManager.HasFeature(device, LogoLightingEffect._id)) return;
            var profile = new Profile { Device = device };
            var effect = new LogoLightingEffect { Device = device };

            if ((_profile == null) || (!_profile.Get(ref profile)))
            {
                _logger.Error("Failed to get using data _profileResolver");
                return;
            }

            if (profile.ProfileId == Guid.Empty)
            {
                _logger.Error("Failed to get using data _profileResolver");
                return;
            }

            // Uses the same path and key that Put writes to: the feature storage path for the
            // profile id, keyed by the feature id.
            bool result = _serverStorage.Read(_util.GetFeatureStoragePath(effect, profile.ProfileId.ToString()), effect.Feature.Id.ToString(), ref effect);

            if (!result)
            {
                _logger.Error("Failed to get effect for device:", device.Name);
                return;
            }

            try
            {
                // Set again after the read, so the command targets the passed device whatever
                // Device value the read left in effect.
                effect.Device = device;
                // The effect is applied while the command is built. An exception is only logged,
                // after which execution continues to the success log below.
                var put = _factory.PutCommand<LogoLightingEffect, bool, IFeature>(effect);

                if (put.Result == false)
                {
                    _logger.Error("Failed to apply Logo Lighting for device:", device.Name);
                    return;
                }
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
            }

            _logger.Info("Applied Logo Lighting for device:", device.Name);
        }

		/// <example>
		/// GET api/getbydevicehandle/138044600
		/// </example>
		/// <summary>
		/// Get Logo Lighting Effect data by device handle
		/// </summary>
		/// <param name="handle">Device handle</param>
		/// <returns>IHttpActionResult</returns>
        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle)
        {
            LogoLightingEffect logoLightingEffect;
            lock (_devices)
            {
                // Only handles stored by an earlier Put are found; any other handle gets status
                // 500 with a message.
                if (!_devices.TryGetValue(handle, out logoLightingEffect)) return Content(HttpStatusCode.InternalServerError, "invalid device handle");
            }

            return Ok(logoLightingEffect);
        }

		/// <example>
		/// POST api/getbydeviceprofile
		/// </example>
		/// <summary>
		///  Get Logo Lighting Effect data by device profile
		/// </summary>
		/// <param name="item">Logo Lighting Effect</param>
		/// <returns>IHttpActionResult</returns>
        [ActionName("getbydeviceprofile")]
        public IHttpActionResult Post([FromBody]LogoLightingEffect item)
        {
            try
            {
                // The resolver fills the posted item in place through ref, and that same item is
                // returned.
                _lightResolver.Get(ref item);
                return Ok(item);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return InternalServerError(ex);
            }
        }

		/// <example>
		/// PUT api/putbyfeature
		/// </example>
		/// <summary>
		/// Put Logo Lighting Effect data by device feature 
		/// </summary>
		/// <param name="item">Logo Lighting Effect</param>
		/// <returns>IHttpActionResult</returns>
        [HttpPut]
        [ActionName("putbyfeature")]
        public IHttpActionResult Put([FromBody]LogoLightingEffect item)
        {
            try
            {
                // The item is serialized to XML only to log its contents.
                XmlSerializer serializer = new XmlSerializer(typeof(LogoLightingEffect));
                using (StringWriter writer = new StringWriter())
                {
                    serializer.Serialize(writer, item);
                    _logger.Info("Set BasicLightingEffects: " + writer.GetStringBuilder());
                }

                // Building the command already sets the effect on the device.
                var put = _factory.PutCommand<LogoLightingEffect, bool, IFeature>(item);

                lock (_devices)
                {
                    // The cache is updated before the result is checked, so a failed set still
                    // replaces the cached effect for that handle.
                    _devices[item.Device.Handle] = item;
                }

                if (put.Result)
                {
                    try
                    {
                        // Stored under the item's own profile id, which is the location
                        // SetLastQuickEffect reads from when restoring.
                        bool result = _serverStorage.Write(_util.GetFeatureStoragePath(item, item.Profile.ProfileId.ToString()), item.Feature.Id.ToString(), item);

                        if (!result) return Content(HttpStatusCode.InternalServerError, "write basic lighting profile to server failed");
                    }
                    catch(Exception ex)
                    {
                        _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                        return InternalServerError(ex);
                    }

                    return Ok(true);
                }
                else
                {
                    // Returns the command's Error text, for example "set effect failed".
                    return Content(HttpStatusCode.InternalServerError, put.Error);
                }
            }
            catch (Exception ex)
            {
                // Covers the serialization, the put command and a null Device or Profile,
                // returning 500 without logging.
                return InternalServerError(ex);
            }
        }
    }
}
