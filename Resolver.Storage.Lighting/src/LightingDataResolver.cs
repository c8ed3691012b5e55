using System;
using System.Collections.Generic;
using System.Linq;
using Common.ProfileLib;
using Contract.Common;
using Contract.LightingEffectsLib;
using Common.LightingLib;
using Common.Internal;
using Common.Storage;
using Common.Configurator;
using Common.GlobalAppSettingsLib;
using System.Text.RegularExpressions;
using Common.BrisaRia.Accounts;
using Contract.Central;
using Common.Storage.Basic;
using System.Reflection;
using System.IO;
using Common.GameManager;

namespace Resolver.Storage.Lighting
{
    /// <summary>
    /// Keeps the in-memory list of user light packs in step with server storage and stores
    /// per-profile lighting; list changes made under the lock are paired with a storage write or
    /// delete.
    /// </summary>
    public class LightingDataResolver : IDataLightingResolver
    {
        /// <summary>
        /// Exposes the live list, not a copy, so callers see later loads, renames and deletes.
        /// </summary>
        public IList<LightingEffects> LightPacks
        {
            get { return _lightPacs; }
        }

        public int Id { get; set; }

        private static readonly string _EXTENSION = ".xml";

        private readonly ITextLogger _logger = null;

        private IServerWriter _serverStorage = null;
        private ILocalWriter _reader = null;
        private IFeatureManager _featureManager = null;
        private readonly IDeviceFeatureResolver<LightingEffects> _effects = null;

        private IList<LightingEffects> _lightPacs = new List<LightingEffects>();
        private Utility _util = null;

        private object _lock = new object();

        private readonly IGlobalAppSettings _appSettings = null;
        private readonly IAccounts _account = null;
        private readonly IDataProfileResolver _profile = null;
        private readonly IDataLinkedGamesResolver _gamesResolver = null;

        /// <summary>
        /// Upper bound on a generated pack name, including any " (n)" suffix.
        /// </summary>
        private const int _MAXNAMELENGTH = 64;
        /// <summary>
        /// Base names that had a " (n)" suffix stripped are cut to this length before a new suffix
        /// is added.
        /// </summary>
        private const int _MAXNAMELIMIT = 32;

        public LightingDataResolver(ITextLogger logger, IServerWriter writer, ILocalWriter reader, IDeviceFeatureResolver<LightingEffects> effects,
            IFeatureManager featureManager, Utility util , IGlobalAppSettings appSettings, IAccounts account, IEnumerable<IDataProfileResolver> profiles,
            IDataLinkedGamesResolver gamesResolver)
        {
            _logger = logger;
            _serverStorage = writer;
            _reader = reader;
            _effects = effects;
            _featureManager = featureManager;
            _util = util;
            _appSettings = appSettings;
            _account = account;

            _account.OnPreLoadUserSettings += new OnUserSettingsChangedDelegate(_account_OnPreLoadUserSettings);
            // Only the profile resolver with Id 0 is used; it stays null if none is registered,
            // and Add checks for that.
            _profile = profiles.FirstOrDefault(resolver => resolver.Id == 0);
            _gamesResolver = gamesResolver;

            Id = 0;
        }

        private void _account_OnPreLoadUserSettings(UserSettingsChangedEnum status)
        {
            // A reset does not reload packs, so the list keeps its previous contents.
            if (status == UserSettingsChangedEnum.Reset) return;
            LoadLightingPacs();
        }

        private void LoadLightingPacs()
        {
            var path = _util.GetLightingPackPath();

            if (string.IsNullOrEmpty(path)) return;

            try
            {
                lock (_lock)
                {
                    ReadLightPacs(path);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        private void ReadLightPacs(string path)
        {
            try
            {
                // The list is cleared before the storage checks, so a failed or empty read leaves
                // no packs loaded.
                _lightPacs.Clear();

                if (_serverStorage == null || _lightPacs == null) return;

                var filePaths = new List<string>();

                if (!_serverStorage.ReadFiles(path, ref filePaths))
                {
                    return;
                }

                foreach (var file in filePaths)
                {
                    LightingEffects lightPac = new LightingEffects();
                    // Files that fail to read are skipped silently; the rest still load.
                    if (_serverStorage.Read(Path.GetDirectoryName(file), Path.GetFileNameWithoutExtension(file), ref lightPac))
                    {
                        _lightPacs.Add(lightPac);
                    }                
                }
            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public bool RenameLightPac(Guid id, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                _logger.Error(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, "name cannot be null or empty"));
                return false;
            }

            lock (_lock)
            {
                var lightPac = _lightPacs.SingleOrDefault(x => x.Guid == id);

                if (lightPac == null)
                {
                    _logger.Error(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, "Cannot rename lightpac as it is not available"));
                    return false;
                }

                // The name changes in memory before the write, so a failed write leaves the list
                // and storage out of step.
                lightPac.Name = name;
                var result = _serverStorage.Write(_util.GetLightingPackPath(), lightPac.Guid.ToString(), lightPac);
                if (!result)
                {
                    _logger.Error(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, "error while writing to server"));
                    return false;
                }

                // The active pack is stored as a separate copy, so it is rewritten to keep its
                // name current; GetActiveLightPac may itself save when nothing active is stored.
                if (lightPac.Guid == GetActiveLightPac().Guid)
                {
                    _serverStorage.Write(_util.GetAppSettings(), _util.GetActiveLightPacFileName(), lightPac, SettingSaveTypeEnum.Global);
                }
            }
            return true;
        }

        public bool SaveLightPac(LightingEffects item)
        {
            try
            {
                // An empty Guid marks a new pack: it gets a fresh Guid and a unique name before it
                // is added.
                if (item.Guid == Guid.Empty)
                {
                    item.Guid = Guid.NewGuid();
                    lock (_lock)
                    {
                        var itemName = item.Name;

                        // On a name clash the pack is not added, but it has already been given a
                        // new Guid.
                        if (!GenerateDuplicateName(ref itemName))
                        {
                            return false;
                        }

                        item.Name = itemName;

                        _lightPacs.Add(item);
                    }
                }
                else
                {
                    // This lookup and the replace that follows run under the lock.
                    lock (_lock)
                    {
                        var oldItem = _lightPacs.SingleOrDefault(x => x.Guid.Equals(item.Guid));

                        if (oldItem == null)
                        {
                            _logger.Error(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, "lighting pack does not exist, restart server"));
                            return false;
                        }

                        var index = _lightPacs.ToList().FindIndex(x => x.Guid.Equals(oldItem.Guid));
                        if (index < 0 || index >= _lightPacs.Count)
                        {
                            _logger.Error(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, "lighting pack does not exist, restart server"));
                            return false;
                        }
                        // Replacing at the same index keeps the pack's position in the list.
                        _lightPacs.RemoveAt(index);
                        _lightPacs.Insert(index, item);
                    }
                }

                var result = _serverStorage.Write(_util.GetLightingPackPath(), item.Guid.ToString(), item);
                if (!result)
                {
                    _logger.Error(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, "write lighting pack to server failed"));
                    return false;
                }

                // Every successful save also makes this pack the active one.
                result = _serverStorage.Write(_util.GetAppSettings(), _util.GetActiveLightPacFileName(), item, SettingSaveTypeEnum.Global);
                if (!result)
                {
                    _logger.Error(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, "write active lighting pack to server failed"));
                    return false;
                }

                return result;
            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("LightingData Exception {0}", ex.Message));
                return false;
            }
        }

        public bool DeleteLightPac(Guid id)
        {
            // This lookup runs before the lock is taken; the index is found again inside the lock.
            var item = _lightPacs.SingleOrDefault(x => x.Guid.Equals(id));

            if (item == null)
            {
                _logger.Error(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, "Cannot delete lightpac as it is null"));
                return false;
            }

            lock (_lock)
            {
                var index = _lightPacs.ToList().FindIndex(x => x.Guid.Equals(item.Guid));
                if (index < 0 || index >= _lightPacs.Count)
                {
                    _logger.Error(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, "Cannot delete lightpac as it is not available"));
                    return false;
                }

                // The storage delete happens first; games are unlinked and the list entry removed
                // only if it succeeds.
                var result = _serverStorage.Delete(_util.GetLightingPackPath(), item.Guid.ToString());              
                if (!result)
                {
                    _logger.Error(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, "error while deleting pac from server"));
                    return false;
                }
                _gamesResolver?.UnlinkAllGamesOnDeleteLightPack(id);
                _lightPacs.RemoveAt(index);
            }
            return true;
        }

        public bool DeleteAllLightPacs()
        {
            lock (_lock)
            {
                var result = _serverStorage.DeleteFolder(_util.GetLightingPackPath());
                if (!result)
                {
                    _logger.Error(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, "error while deleting all lightingpacs from server"));
                    return false;
                }
                _lightPacs.Clear();
            }
            return true;
        }

        /// <summary>
        /// Applies the new profile's lighting only when it differs from the old one; a profile with
        /// no stored lighting gets defaults.
        /// </summary>
        public void OnSwitchProfile(Profile newProfile, Profile oldProfile)
        {
            if (oldProfile.Equals(newProfile)) return;

            if (!_featureManager.HasFeature(newProfile.Device, LightingEffects._id)) return;

            LightingEffects newEffect = new LightingEffects();
            newEffect.Device = newProfile.Device;
            newEffect.Devices.Add(newProfile.Device);
            newEffect.Profiles.Add(newProfile);
            bool ret = Get(ref newEffect);

            LightingEffects oldEffect = new LightingEffects();
            oldEffect.Device = oldProfile.Device;
            oldEffect.Devices.Add(oldProfile.Device);
            oldEffect.Profiles.Add(oldProfile);
            bool old = Get(ref oldEffect);

            if (ret)    // check if profile exists in server
            {
                // compare with previous profile config
                // if profile config is same, do not perform set
                if (oldEffect != null && !oldEffect.Equals(newEffect) && !_appSettings.GlobalSetting.IsChromaStudioEnabled)
                {
                    // Hardware is left alone while Chroma Studio is enabled.
                    _effects.Set(newEffect);
                }
            }
            else
            {
                // No stored lighting for the new profile, so it is treated as a new profile and
                // given the defaults.
                OnAddProfile(newProfile, null); // new profile created, applying default settings
            }
        }

        public void OnDuplicateProfile(Profile oldProfile, Profile newProfile)
        {
            try
            {
                if (!_featureManager.HasFeature(newProfile.Device, LightingEffects._id)) return;

                LightingEffects effect = new LightingEffects();
                effect.Device = oldProfile.Device;
                effect.Devices.Add(oldProfile.Device);
                effect.Profiles.Add(oldProfile);
                // Reads the old profile's lighting so it can be written under the new profile's
                // storage path.
                bool ret = Get(ref effect);

                if (ret)    // check if profile exists in server
                {
                    effect.Profiles.Clear();
                    effect.Profiles.Add(newProfile);
                    ret = _serverStorage.Write(_util.GetFeatureStoragePath(newProfile, newProfile.ProfileId.ToString()), effect.Feature.Id.ToString(), effect);
                    if (!ret)
                    {
                        _logger.Error(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, "Error while duplicating lighting effect on duplicate profile"));
                    }
                }
                else
                {
                    OnAddProfile(newProfile, null); // new profile created, applying default settings
                }
            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex));
            }
        }

        /// <summary>
        /// Writes the device default lighting for a new profile, and applies it to hardware unless
        /// Chroma Studio is enabled.
        /// </summary>
        public void OnAddProfile(Profile profile, Profile prevProfile)
        {
            if (!_featureManager.HasFeature(profile.Device, LightingEffects._id)) return;

            LightingEffects effect = GetDefaultEffect(profile.Device);

            effect.Profiles.Add(profile);
            effect.Devices.Add(profile.Device);

            LightingEffects prevEffects = new LightingEffects();
            if (prevProfile != null)
            {
                // The lighting of prevProfile is read here but not used later in this method.
                _serverStorage.Read(_util.GetFeatureStoragePath(prevProfile, prevProfile.ProfileId.ToString()), prevEffects.Feature.Id.ToString(), ref prevEffects);
            }

            if (!_appSettings.GlobalSetting.IsChromaStudioEnabled)
            {
                _effects.Set(effect);
            }

            bool res = _serverStorage.Write(_util.GetFeatureStoragePath(profile, profile.ProfileId.ToString()), effect.Feature.Id.ToString(), effect);

            if (!res)
            {
                _logger.Error(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, "Error while writing default effect on creating new profile"));
            }
        }

        /// <summary>
        /// In "advanced" mode the result comes from the in-memory pack list matched by Guid;
        /// otherwise it is read from storage using the first profile.
        /// </summary>
        public bool Get(ref LightingEffects lightPac)
        {
            try
            {
                // Get Custom Effect
                if (lightPac.Mode == "advanced")
                {
                    if (_lightPacs == null || !_lightPacs.Any())
                    {
                        return false;
                    }

                    lock (_lock)
                    {
                        var id = lightPac.Guid;
                        // The ref is replaced by the list entry itself, so callers that edit it
                        // change the stored pack.
                        lightPac = _lightPacs.FirstOrDefault(x => x.Guid.Equals(id));
                        return lightPac != null && lightPac.Guid != Guid.Empty;
                    }
                }
                
                // Throws if Profiles is empty; the catch turns that into a false result.
                var profile = lightPac.Profiles[0];
                var device = lightPac.Devices.FirstOrDefault();
                lightPac.Device = device;
                bool result = _serverStorage.Read(_util.GetFeatureStoragePath(lightPac, profile.ProfileId.ToString()), lightPac.Feature.Id.ToString(), ref lightPac);               
                if (result)
                {
                    // The read replaces the object, so the requested device is set again on the
                    // result.
                    lightPac.Device = device;
                    lightPac.Devices.Clear();
                    lightPac.Devices.Add(device);
                }
                return result;
            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false; 
            }
        }

        /// <summary>
        /// Always returns false, even when the file loads; callers get the result only through the
        /// ref.
        /// </summary>
        public bool GetDefaultStartOTFMEffects(ref LightingEffects effects)
        {
            bool ret = false;
            Device device = new Device(effects.Device);
            try
            {
                string path = _util.GetStartOTFMLightingEffectsPath(device) + _EXTENSION;
                if (File.Exists(path))
                    ret = _reader.Read(path, ref effects);
            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            if (!ret)
            {
                effects.Mode = "basic";
                effects.Effect = "spectrum";
                // When the file is missing or unreadable, the default is a green spectrum effect.
                effects.Colors.Add(new RzColor() { Green = 255 });
                effects.Duration = "short";
                effects.RandomColor = false;
            }
            // The device captured before the read is put back, because the read may replace it.
            effects.Device = device;
            return false;
        }

        /// <summary>
        /// Same as the start default, but with a "medium" duration and always returns false.
        /// </summary>
        public bool GetDefaultStopOTFMEffects(ref LightingEffects effects)
        {
            bool ret = false;
            Device device = new Device(effects.Device);
            try
            {
                string path = _util.GetStopOTFMLightingEffectsPath(effects.Device) + _EXTENSION;
                if (File.Exists(path))
                    ret = _reader.Read(path, ref effects);
            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            if (!ret)
            {
                effects.Mode = "basic";
                effects.Effect = "spectrum";
                effects.Colors.Add(new RzColor() { Green = 255 });
                effects.Duration = "medium";
                effects.RandomColor = false;
            }
            effects.Device = device;
            return false;
        }

        public bool Set(LightingEffects lightPac)
        {
            if (lightPac == null) return false;
            try
            {
                if (lightPac.Mode == "advanced")
                {
                    return SaveLightPac(lightPac);
                }

                var profile = lightPac.Profiles[0];
                // A null first profile or a missing ProfileId means nothing is written.
                if (profile == null || profile.ProfileId == null) return false;
                return _serverStorage.Write(_util.GetFeatureStoragePath(lightPac, profile.ProfileId.ToString()), lightPac.Feature.Id.ToString(), lightPac);
            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Returns the stored active pack; if none is stored or it is no longer in the list, the
        /// first pack is chosen and saved as active.
        /// </summary>
        public LightingEffects GetActiveLightPac()
        {
            LightingEffects lightEffect = new LightingEffects();
            var anyToBeSaved = false;

            var isLightEffectRead = _serverStorage.Read(_util.GetAppSettings(), _util.GetActiveLightPacFileName(), ref lightEffect);

            if (_lightPacs != null)
            {
                if (lightEffect == null)
                {
                    lightEffect = _lightPacs.ToList().FirstOrDefault();
                    if(lightEffect != null)
                        anyToBeSaved = true;
                }
                else if (!_lightPacs.ToList().Any(x => x.Guid == lightEffect.Guid))
                {
                    lightEffect = _lightPacs.ToList().FirstOrDefault();
                    if(lightEffect != null)
                        anyToBeSaved = true;
                }
            }

            if(anyToBeSaved)
            {
                if(lightEffect != null)
                {
                    // A clone is saved; because its Guid is already set, SaveLightPac replaces the
                    // list entry with this clone.
                    SaveLightPac(lightEffect.Clone());
                }                
            }
            if (lightEffect != null) return lightEffect;

            _logger.Error(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, "Error while reading active lightpac"));
            return null;
        }

        /// <summary>
        /// Writes the device's default lighting, or a basic spectrum effect, under the first
        /// profile given, or else the current profile from the Id 0 resolver.
        /// </summary>
        public bool Add(LightingEffects lightPac)
        {
            bool ret = false;
            try
            {
                if (lightPac != null && lightPac.Device != null && !string.IsNullOrEmpty(lightPac.Device.Product_ID.ToString()))
                {
                    string path = _util.GetDefaultFilePath(lightPac) + _EXTENSION;
                    if (File.Exists(path))
                        ret = _reader.Read(path, ref lightPac);

                    if (!ret)
                    {
                        lightPac.Mode = "basic";
                        lightPac.Effect = "spectrum";
                    }

                    Profile profile = new Profile();
                    if (lightPac.Profiles.Count > 0)
                    {
                        profile = lightPac.Profiles[0];
                    }
                    else
                    {
                        if (_profile != null)
                            _profile.Get(ref profile);
                    }
                    if (profile != null && profile.ProfileId != null)
                        ret = _serverStorage.Write(_util.GetFeatureStoragePath(profile, profile.ProfileId.ToString()), lightPac.Feature.Id.ToString(), lightPac);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return ret;            
        }        

        /// <summary>
        /// Strips a trailing " (n)" and then adds the lowest free " (n)", with case ignored.
        /// Example: with "Wave" and "wave (1)" taken, "Wave (3)" becomes "Wave (2)".
        /// </summary>
        private bool GenerateDuplicateName(ref string newName)
        {
            // The negative lookahead matches only the last " (digits)" group in the name.
            var match = Regex.Match(newName, @" \(\d+\)(?!.* \(\d+\))");  // checks for last parenthesis in the name
            if (match.Value.Length > 0)
            {
                var truncateValue = newName.Remove(newName.LastIndexOf(match.Value), (newName.Length - newName.LastIndexOf(match.Value)));
                // True only when the match ends the string, so a suffix in the middle of the name
                // is kept.
                if (truncateValue.Length + match.Value.Length == newName.Length)
                {
                    newName = truncateValue;
                    if(newName.Length > _MAXNAMELIMIT)
                        newName = newName.Substring(0, _MAXNAMELIMIT);
                }
            }

            var name = string.Format("{0}", newName);
            int i = 0;

            if (_lightPacs == null)
                return false;

            while (_lightPacs.FirstOrDefault(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) != null)
            {
                name = String.Format("{0} ({1})", newName, ++i);
            }

            // A name over 64 characters is rejected instead of being cut.
            if (name.Length > _MAXNAMELENGTH)
            {
                _logger.Error(String.Format("{0}: Name exceeds maximum character allowed.", MethodBase.GetCurrentMethod().Name));
                return false;
            }

            newName = name;
            return true;
        }

        /// <summary>
        /// Reads the device's default lighting file, falling back to a basic spectrum effect.
        /// </summary>
        public LightingEffects GetDefaultEffect(Device device)
        {
            LightingEffects effect = new LightingEffects() { Device = device };
            bool ret = false;

            try
            {
                string path = _util.GetDefaultFilePath(effect) + _EXTENSION;
                if (File.Exists(path))
                    ret = _reader.Read(path, ref effect);
            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            // default values in case default xml file is not retrieved
            if (!ret)
            {
                effect.Mode = "basic";
                effect.Effect = "spectrum";
            }
            return effect;
        }
    }
}
