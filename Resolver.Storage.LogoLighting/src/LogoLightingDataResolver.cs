/*
 * Stores one logo lighting effect per profile in server storage, keyed by the profile's feature
 * path and the effect's feature id, and pushes effects to the device through the device feature
 * resolver. The profile handlers act only when the device has the logo lighting feature. Adding a
 * profile seeds a default from the device's XML defaults file, or static green, then applies and
 * stores it. Switching applies the new profile's stored effect when it differs from the old one's,
 * and duplicating copies the stored effect. Both fall back to OnAddProfile when nothing is stored,
 * and no effect is sent while Chroma Studio is enabled.
 */
using System;
using System.IO;
using System.Reflection;
using Contract.Common;
using Contract.LogoLightingEffectLib;
using Common.Configurator;
using Common.Storage;
using Common.Storage.Basic;
using Common.Internal;
using Common.LightingLib;
using Common.GlobalAppSettingsLib;

namespace Resolver.Storage.LogoLighting
{
    /// <summary>
    /// Keeps the logo lighting effect of each profile in server storage, under the same feature path
    /// that 126 LogoLightingEffectController writes to, and applies it on profile events.
    /// </summary>
    public class LogoLightingDataResolver : IDataLogoLightingResolver
    {
        #region Variables
        private readonly ITextLogger _logger;
        private readonly IServerWriter _serverStorage;
        private readonly ILocalWriter _reader;
        private readonly IFeatureManager _featureManager;
        private readonly IDeviceFeatureResolver<LogoLightingEffect> _effect;
        private readonly Utility _util;
        private readonly IGlobalAppSettings _appSettings;
        /// <summary>
        /// Appended to the utility's default file path to name the device's defaults file.
        /// </summary>
        private static readonly string _EXTENSION = ".xml";
        #endregion

        #region Constructors
        public LogoLightingDataResolver(ITextLogger logger, IServerWriter writer, ILocalWriter reader, IDeviceFeatureResolver<LogoLightingEffect> effect, IFeatureManager featureManager, Utility util, IGlobalAppSettings appSettings)
        {
            _logger = logger;
            _serverStorage = writer;
            _reader = reader;
            _effect = effect;
            _featureManager = featureManager;
            _util = util;
            _appSettings = appSettings;
        }
        #endregion

        #region Switching Profile
        /// <summary>
        /// Applies the new profile's logo effect when it differs from the old one's; a profile with
        /// nothing stored gets the default through OnAddProfile.
        /// </summary>
        public void OnSwitchProfile(Profile newProfile, Profile oldProfile)
        {
            // Reselecting the same profile does nothing, so no storage read or device write
            // happens.
            if (oldProfile.Equals(newProfile))
                return;

            if (!_featureManager.HasFeature(newProfile.Device, LogoLightingEffect._id))
                return;

            LogoLightingEffect data_new = new LogoLightingEffect();
            // No catch surrounds these reads, so storage exceptions here reach the caller of
            // OnSwitchProfile.
            bool result_new = _serverStorage.Read(_util.GetFeatureStoragePath(newProfile, newProfile.ProfileId.ToString()), data_new.Feature.Id.ToString(), ref data_new);

            LogoLightingEffect data_old = new LogoLightingEffect();
            // The old profile's read result is not checked; on failure, data_old keeps whatever
            // Read left in it, and that is what gets compared with the new effect.
            _serverStorage.Read(_util.GetFeatureStoragePath(oldProfile, oldProfile.ProfileId.ToString()), data_old.Feature.Id.ToString(), ref data_old);

            if (result_new)
            {
                // For example, two profiles that both store static green compare equal, so nothing
                // is sent. A differing effect is sent only with Chroma Studio off, after its
                // device is set from newProfile so it reaches the device being switched to.
                if (data_old != null && !data_old.Equals(data_new) && !_appSettings.GlobalSetting.IsChromaStudioEnabled)
                {
                    data_new.Device = newProfile.Device;
                    _effect.Set(data_new);
                }
            }
            else
            {
                // When the new profile has nothing stored, OnAddProfile stores the default and
                // applies it; the previous profile is not passed.
                this.OnAddProfile(newProfile, null);
            }
        }
        #endregion

        #region Duplicate Profile
        /// <summary>
        /// Copies the old profile's logo effect to the new profile, or gives the new one the default.
        /// </summary>
        public void OnDuplicateProfile(Profile oldProfile, Profile newProfile)
        {
            try
            {
                if (!_featureManager.HasFeature(newProfile.Device, LogoLightingEffect._id))
                    return;

                LogoLightingEffect data = new LogoLightingEffect();
                bool result = _serverStorage.Read(_util.GetFeatureStoragePath(oldProfile, oldProfile.ProfileId.ToString()), data.Feature.Id.ToString(), ref data);

                if (result)
                {
                    // Only Profile is replaced before the write under the new profile's path; the
                    // effect's other fields, device included, are copied as read.
                    data.Profile = newProfile;
                    result = _serverStorage.Write(_util.GetFeatureStoragePath(newProfile, newProfile.ProfileId.ToString()), data.Feature.Id.ToString(), data);

                    if (!result)
                        _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, "Error while duplicating logo effect on duplicate profile"));
                }
                else
                {
                    // A source profile with nothing stored gives the new profile the default
                    // instead of an empty copy.
                    this.OnAddProfile(newProfile, null);
                }
            }
            catch (Exception e)
            {
                // The whole exception, not just its message, is logged; the event is otherwise
                // ignored.
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e));
            }
        }
        #endregion

        #region Add Profile
        /// <summary>
        /// Stores the device's default logo effect (its defaults file, else static green) for a new
        /// profile, and applies it unless Chroma Studio is enabled.
        /// </summary>
        public void OnAddProfile(Profile profile, Profile prevProfile)
        {
            if (!_featureManager.HasFeature(profile.Device, LogoLightingEffect._id))
                return;

            LogoLightingEffect data = new LogoLightingEffect() { Device = profile.Device };
            bool result = false;

            try
            {
                // A missing defaults file, or an exception while checking or reading it, leaves
                // result false and falls through to the built-in default.
                if (File.Exists(_util.GetDefaultFilePath(data) + _EXTENSION))
                {
                    result = _reader.Read(_util.GetDefaultFilePath(data) + _EXTENSION, ref data);
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e.Message));
            }

            if (!result)
            {
                data.Effect = "static";
                // Colors is cleared first, since a failed read may have left entries in the list.
                // The default is static with a single pure green color: red 0, green 255, blue 0.
                data.Colors.Clear();
                data.Colors.Add(new RzColor() { Red = 0, Green = 0xFF, Blue = 0 });
            }

            data.Profile = profile;

            // The effect is applied to the device before the write. With Chroma Studio off, a
            // failed write is only logged while the device already shows the default, and storage
            // exceptions here reach the caller.
            if (!_appSettings.GlobalSetting.IsChromaStudioEnabled)
            {
                _effect.Set(data);
            }

            result = _serverStorage.Write(_util.GetFeatureStoragePath(profile, profile.ProfileId.ToString()), data.Feature.Id.ToString(), data);

            if (!result)
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, "Error while writing default logo effect on creating new profile"));
        }
        #endregion

        #region Get
        /// <summary>
        /// Reads the logo effect stored under the effect's profile; false when nothing is stored or
        /// the effect carries no profile.
        /// </summary>
        public bool Get(ref LogoLightingEffect effect)
        {
            try
            {
                // Uses the same path and key the handlers write to; a null Profile throws here and
                // is caught, returning false.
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
