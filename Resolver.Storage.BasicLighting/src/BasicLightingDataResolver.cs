/*
 * Keeps each profile's basic lighting effects in server storage and sends them to the device when
 * profiles are switched, duplicated or created. Every stored record is found by the profile's
 * feature storage path together with the feature id as key. Switching and duplicating fall back to
 * OnAddProfile when the target profile has no stored record. OnAddProfile builds that record from
 * a per-device default XML file or, failing that, from one static green effect.
 */
using System;
using System.IO;
using System.Reflection;
using Contract.BasicLightingEffectsLib;
using Contract.Common;
using SimpleInjector;
using Common.Configurator;
using Common.Storage;
using Common.Storage.Basic;
using Common.Internal;
using System.Diagnostics;
using Common.LightingLib;
using Common.GlobalAppSettingsLib;
using Common.BrisaRia.Accounts;

namespace Resolver.Storage.BasicLighting
{
    /// <summary>
    /// Apart from the calls to OnAddProfile, its methods keep no state between calls; each reads
    /// and writes storage directly.
    /// </summary>
    public class BasicLightingDataResolver : IDataBasicLightingResolver
    {
        #region Variables
        private object _lock = new object();

        private readonly ITextLogger _logger;
        private IServerWriter _serverStorage;
        private ILocalWriter _reader;
        private IFeatureManager _featureManager;
        private readonly IDeviceFeatureResolver<BasicLightingEffects> _effect;
        private Utility _util;
        private readonly IGlobalAppSettings _appSettings;
        private readonly IAccounts _account;
        /// <summary>
        /// Appended to the default file path in OnAddProfile to name the per-device default XML
        /// file.
        /// </summary>
        private static readonly string _EXTENSION = ".xml";
        #endregion

        #region Constructors
        public BasicLightingDataResolver(ITextLogger logger, IServerWriter writer, ILocalWriter reader, IDeviceFeatureResolver<BasicLightingEffects> effect, IFeatureManager featureManager, Utility util, IGlobalAppSettings appSettings, IAccounts account)
        {
            _logger = logger;
            _serverStorage = writer;
            _reader = reader;
            _effect = effect;
            _featureManager = featureManager;
            _util = util;
            _appSettings = appSettings;
            _account = account;
        }
        #endregion

        #region Switching Profile
        /// <summary>
        /// Switch Profile
        /// </summary>
        /// <param name="newProfile">The new profile.</param>
        /// <param name="oldProfile">The old profile.</param>
        public void OnSwitchProfile(Profile newProfile, Profile oldProfile)
        {
            // Staying on the same profile needs no change, and profiles whose device lacks the
            // basic lighting feature are skipped next.
            if (oldProfile.Equals(newProfile))
                return;

            if (!_featureManager.HasFeature(newProfile.Device, BasicLightingEffects._id))
                return;

            BasicLightingEffects data_new = new BasicLightingEffects();
            // Both reads fill fresh instances. The old read's result is not checked, so data_old
            // is compared below with whatever that read left in it.
            bool result_new = _serverStorage.Read(_util.GetFeatureStoragePath(newProfile, newProfile.ProfileId.ToString()), data_new.Feature.Id.ToString(), ref data_new);

            BasicLightingEffects data_old = new BasicLightingEffects();
            bool result_old = _serverStorage.Read(_util.GetFeatureStoragePath(oldProfile, oldProfile.ProfileId.ToString()), data_old.Feature.Id.ToString(), ref data_old);

            if (result_new)
            {
                // The device is reprogrammed only when the new profile's stored effects differ
                // from the old profile's, so identical lighting is not sent again.
                if (data_old != null && !data_old.Equals(data_new))
                {
                    data_new.Device = newProfile.Device;
                    _effect.Set(data_new);
                }
            }
            else
            {
                // With no stored record for the new profile, a default one is created, applied and
                // saved; null means there is no previous profile to read.
                this.OnAddProfile(newProfile, null);
            }
        }
        #endregion

        #region Duplicate Profile
        /// <summary>
        /// Duplicate profile
        /// </summary>
        /// <param name="oldProfile">The old profile.</param>
        /// <param name="newProfile">The new profile.</param>
        public void OnDuplicateProfile(Profile oldProfile, Profile newProfile)
        {
            try
            {
                if (!_featureManager.HasFeature(newProfile.Device, BasicLightingEffects._id))
                    return;

                BasicLightingEffects data = new BasicLightingEffects();
                // The old profile's record is read, then written under the new profile's path with
                // its Profile changed to the new one.
                bool result = _serverStorage.Read(_util.GetFeatureStoragePath(oldProfile, oldProfile.ProfileId.ToString()), data.Feature.Id.ToString(), ref data);

                if (result)
                {
                    data.Profile = newProfile;
                    result = _serverStorage.Write(_util.GetFeatureStoragePath(newProfile, newProfile.ProfileId.ToString()), data.Feature.Id.ToString(), data);

                    if (!result)
                        _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, "Error while duplicating lighting effect on duplicate profile"));
                }
                else
                {
                    // With nothing to copy, the new profile gets default effects instead.
                    this.OnAddProfile(newProfile, null);
                }

            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown, so a failed duplicate never reaches the
                // caller.
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e));
            }
        }
        #endregion

        #region Add Profile
        /// <summary>
        /// Add new profile
        /// </summary>
        /// <param name="profile">The new profile.</param>
        /// <param name="prevProfile">The previous profile.</param>
        public void OnAddProfile(Profile profile, Profile prevProfile)
        {
            if (!_featureManager.HasFeature(profile.Device, BasicLightingEffects._id))
                return;

            BasicLightingEffects data = new BasicLightingEffects() { Device = profile.Device };
            bool result = false;

            try
            {
                // The default file is chosen by device, because data already carries the profile's
                // device. A missing file or a read that throws leaves result false.
                if (File.Exists(_util.GetDefaultFilePath(data) + _EXTENSION))
                {
                    result = _reader.Read(_util.GetDefaultFilePath(data) + _EXTENSION, ref data);
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e.Message));
            }

            // The fallback is one effect on region 0 in "static" mode, with a single colour of Red
            // 0, Green 255 and Blue 0, which is solid green.
            if (!result)
            {
                BasicLightingEffect effect = new BasicLightingEffect();
                effect.RegionId = 0;
                effect.Effect = "static";
                RzColor color = new RzColor();
                color.Red = 0;
                color.Green = 0xFF;
                color.Blue = 0;
                effect.Colors.Add(color);
                data.Effects.Add(effect);
            }

            data.Profile = profile;

            BasicLightingEffects prev_effect = new BasicLightingEffects();
            if (prevProfile != null)
            {
                // A failed read of the previous profile is only logged and does not stop the new
                // profile from being created.
                var readResult = _serverStorage.Read(_util.GetFeatureStoragePath(prevProfile, prevProfile.ProfileId.ToString()), prev_effect.Feature.Id.ToString(), ref prev_effect);
                if (readResult == false)
                    _logger.Error($"{System.Reflection.MethodBase.GetCurrentMethod().Name}:{ nameof(readResult)} = {readResult}. Detail effect_id: {prev_effect.Feature.Id}");
            }

            // The effect reaches the device only when Chroma Studio is disabled, but it is written
            // to storage either way.
            if (!_appSettings.GlobalSetting.IsChromaStudioEnabled)
            {
                _effect.Set(data);
            }

            result = _serverStorage.Write(_util.GetFeatureStoragePath(profile, profile.ProfileId.ToString()), data.Feature.Id.ToString(), data);

            if (!result)
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, "Error while writing default effect on creating new profile"));

            return;
        }
        #endregion

        #region Get (Read Lighting ID)
        /// <summary>
        /// Get Latest BasicLighting
        /// </summary>
        /// <returns></returns>
        public bool Get(ref BasicLightingEffects effect)
        {
            try
            {
                // The caller's effect must already carry its Profile. Its own path and feature id
                // find the record, and the same object receives the stored data. An exception
                // gives false.
                return _serverStorage.Read(_util.GetFeatureStoragePath(effect, effect.Profile.ProfileId.ToString()), effect.Feature.Id.ToString(), ref effect);
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e.Message));
                return false;
            }
        }
        #endregion
    }
}
