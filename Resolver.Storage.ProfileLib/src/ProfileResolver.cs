/*
 * Keeps an in-memory cache of each connected device's profiles, keyed by device handle, and
 * mirrors changes to storage through the server writer. Device detection and account events drive
 * the cache: a device added while a user is logged in, or a user settings reload, reads the
 * device's profile files and stored active profile into the cache, and device removal drops the
 * entry. Add, Duplicate, Import, Rename and Delete change both the cached list and the stored
 * files. Set writes the active-profile file and then replaces the cached active profile, so Add
 * and Duplicate end by calling Set. Add, Duplicate and Set also notify the lighting resolvers so
 * their per-profile data follows.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Reflection;
using System.IO;
using Common;
using Common.Configurator;
using Common.ProfileLib;
using Common.Storage;
using Common.Internal;
using Common.DeviceDetection;
using Common.GameManager;
using Common.LightingLib;
using Common.BrisaRia.Accounts;
using Contract.Central;
using Contract.Common;
using System.Text.RegularExpressions;

namespace Resolver.Storage.ProfileLib
{
    public class ProfileResolver : IDataProfileResolver 
    {
        /// <summary>
        /// Base for generated names. On a machine named PC1 the first name is "PC1-Default", then
        /// "PC1-Default 1", "PC1-Default 2" and so on.
        /// </summary>
        private readonly string _PROFILENAME = Environment.MachineName + "-Default";

        /// <summary>
        /// Upper length for generated and renamed names. GenerateName, GenerateDuplicateName and
        /// Rename reject anything longer.
        /// </summary>
        private const int _MAXNAMELENGTH = 64;
        /// <summary>
        /// Length GenerateDuplicateName cuts a name to after stripping its trailing " (n)" suffix,
        /// so a new suffix still fits under _MAXNAMELENGTH.
        /// </summary>
        private const int _MAXNAMELIMIT = 32;

        private readonly ITextLogger _logger; 
        private readonly Utility _util;
        private readonly IDeviceDetection _deviceDetector;
        private readonly IServerWriter _server;
        private readonly IDataLinkedGamesResolver _gamesResolver;        
        /// <summary>
        /// Per-product lighting resolvers. GetLightingDataResolver picks the one whose Id matches
        /// the device's product ID, with Id 0 as the fallback.
        /// </summary>
        private readonly IEnumerable<IDataLightingResolver> _lightingResolvers;
        private readonly IDataLogoLightingResolver _logoLightResolver;
        private readonly IDataBasicLightingResolver _basicLightResolver;
        /// <summary>
        /// Decides which devices support profiles; LoadProfiles skips devices without the Profile
        /// feature.
        /// </summary>
        private readonly IFeatureManager _manager;

        private readonly IAccounts _account;

        /// <summary>
        /// Currently connected devices, walked on a user settings reload to rebuild the cache.
        /// </summary>
        private readonly IThreadSafeList<ConnectedDevice> _devices;
        /// <summary>
        /// Device descriptions GenerateDeviceInfo uses when no DeviceInfo record can be read from
        /// storage.
        /// </summary>
        private readonly IEnumerable<IDeviceInstance> _deviceInstances;

        /// <summary>
        /// ConcurrentDictionary to store the profiles of the devices that are connected.
        /// </summary>
        private ConcurrentDictionary<Int64, ProfileInfo> _profiles;

        /// <summary>
        /// Subscribes to account and device events so the cache follows them. Device detection is
        /// optional and null-checked, but the account is subscribed to without a check.
        /// </summary>
        public ProfileResolver(Common.Internal.ITextLogger logger,
            Utility util,
            IDeviceDetection detector,
            IServerWriter writer,
            IThreadSafeList<ConnectedDevice> devices,
            IEnumerable<IDeviceInstance> deviceInstances,
            IDataLinkedGamesResolver gameResolver,
            IEnumerable<IDataLightingResolver> lightResolvers,
            IDataLogoLightingResolver logoLightingResolver,
            IDataBasicLightingResolver basicLightingResolver,
            IFeatureManager manager,
            IAccounts account)
        {
            Id = 0;
            _logger = logger;
            _util = util;            
            _deviceDetector = detector;
            _server = writer;
            _gamesResolver = gameResolver;            
            _lightingResolvers = lightResolvers;
            _logoLightResolver = logoLightingResolver;
            _basicLightResolver = basicLightingResolver;
            _manager = manager;
            _account = account;
            _devices = devices;
            _deviceInstances = deviceInstances;
            // Starts empty; entries are created only by LoadProfiles, Add, Duplicate or Import.
            _profiles = new ConcurrentDictionary<Int64,ProfileInfo>();

            // A user settings reload rebuilds the whole cache through the handler below.
            _account.OnPreLoadUserSettings += _account_OnPreLoadUserSettings;

            if (_deviceDetector != null)
            {
                _deviceDetector.DeviceAdded += OnDeviceAdded;
                _deviceDetector.DeviceRemoved += OnDeviceRemoved;
            }
        }

        /// <summary>
        /// Clears every entry first so that LoadProfiles takes its first-load branch for each
        /// device. Without this, an existing entry would keep its old cached active profile and
        /// only its list would be refilled.
        /// </summary>
        private void _account_OnPreLoadUserSettings(UserSettingsChangedEnum status)
        {
            //Force Clear the profiles as it would still have active profile data...
            _profiles.Clear();

            //If user is already connected when online settings when it's too late...
            foreach (var item in _devices.List)
            {
                // Devices connected before the settings arrived get no new DeviceAdded event, so
                // they are loaded here.
                LoadProfiles(item.Device);
            }
        }


        /// <summary>
        /// Drops the device's cache entry whether or not a user is logged in.
        /// </summary>
        private void OnDeviceRemoved(DeviceDetection_EventArgs args)
        {
            //Profiles are unloaded regardless of login...
            UnloadProfiles(args.Device);
        }

        /// <summary>
        /// Loads profiles only for a logged-in user. Otherwise the device is just logged, and it is
        /// loaded later only if a settings reload finds it in the connected-device list.
        /// </summary>
        private void OnDeviceAdded(DeviceDetection_EventArgs args)
        {
            if (_account.IsLoggedInUser(false))
            {
                LoadProfiles(args.Device);
                return;
            }

            _logger.Error("ProfileResolver: User not yet logged-in.");
        }

        /// <summary>
        /// Makes sure a DeviceInfo record exists under the device's storage path. If none can be
        /// read, it looks up the device instance for the product ID and builds the record from it.
        /// If that instance names a non-zero base product, the base product's instance supplies
        /// name, product ID, type and vendor ID, while SKU and serial number come from the
        /// connected device. Nothing is written when no instance, or no base instance, is found.
        /// </summary>
        private void GenerateDeviceInfo(Device device)
        {
            const string _DEVICEINFO = "DeviceInfo";

            string path = _util.GetDeviceStoragePath(device);

            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            Device info = new Device();

            if (!_server.Read(path, _DEVICEINFO, ref info) || info == null)
            {
                //Parsed from deviceinstances.xml                 
                IDeviceInstance instance = _deviceInstances.FirstOrDefault(x => x.Product_ID.Equals(device.Product_ID));

                if (instance != null)
                {
                    if (!instance.Base_Product_ID.Equals(0))
                    {
                        // Example: a connected product 20 whose instance lists base product 10 is
                        // recorded with the name and IDs of product 10's instance.
                        instance = _deviceInstances.FirstOrDefault(x => x.Product_ID.Equals(instance.Base_Product_ID));                    
                    }
                }

                if (instance != null)
                {
                    info.Name = instance.Name;
                    info.Product_ID = instance.Product_ID;
                    info.Type = instance.Type;
                    info.Vendor_ID = instance.Vendor_ID;

                    //Other information
                    info.SKU_ID = device.SKU_ID;
                    info.Serial_Number = device.Serial_Number;

                    if (!_server.Write(path, _DEVICEINFO, info))
                    {
                        _logger.Error("Failed to write DeviceInfo to storage");
                    }
                }
            }
        }

        /// <summary>
        /// Reads a device's profile files into the cache. On a first load it also resolves the
        /// active profile from the stored active-profile file. If that file's id matches none of
        /// the read profiles, it falls back to the first profile read and writes it back as the
        /// active-profile file. When the device is already cached, it keeps the cached active
        /// profile and only refills the list. Devices without the Profile feature or a profile path
        /// are skipped, and exceptions are logged and swallowed.
        /// </summary>
        private void LoadProfiles(Device device)
        {
            if (device == null)
            {
                return;
            }

            //Devices with no proper profiles
            if (!_manager.HasFeature(device, Profile._id))
            {
                return;
            }
            
            string path = _util.GetProfileFilePath(device);

            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            // Ensures the DeviceInfo record exists before any profiles are read.
            GenerateDeviceInfo(device);

            try
            {
                List<Profile> profiles = ReadProfiles(path, device);



                Profile active = new Profile();

                // Existing entry: empty its list here. The list is refilled from the freshly read
                // profiles at the end, and the cached active profile is left unchanged.
                if ((_profiles != null) && _profiles.ContainsKey(device.Handle))
                {
                    _profiles[device.Handle].Profiles.Clear();
                }
                else
                {
                    Profile activeLocal = GetActiveProfile(device);
                    if (activeLocal == null)
                    {
                        _logger.Error("LoadProfiles: activeLocal Profile is null!");
                    }

                    // Matches the stored active record to a read profile by ProfileId, so the
                    // active name comes from the current profile file rather than from the
                    // active-profile file.
                    active = profiles != null && activeLocal != null ?
                    profiles.Find(x => x.ProfileId == activeLocal.ProfileId) :
                    null;

                    if (active == null)
                    {
                        _logger.Warn("LoadProfiles: active Profile is null!");
                        // Example: the stored active id belongs to a profile whose file no longer
                        // exists. The first profile read becomes active and is written out as the
                        // new active-profile file.
                        active = profiles.FirstOrDefault();

                        //Write a default profile to storage
                        string actPath = _util.GetActiveProfileFilePath(device);
                        string actName = _util.GetActiveProfileFileName();

                        if ((active != null) &&
                            device != null &&
                            _server != null &&
                            !(string.IsNullOrEmpty(actPath)))
                        {
                            _logger.Debug("LoadProfiles: Attempting to create a new default profile.");
                            if (_server.Write(actPath, actName, active, default(SettingSaveTypeEnum)))
                            {
                                _logger.Debug("LoadProfiles: Succeeded in creating a new default pofile.");
                            }
                            else
                            {
                                _logger.Error("LoadProfiles: Failed in creating a new default pofile.");
                            }
                        }
                        else
                        {
                            if (active == null)
                            {
                                _logger.Debug("LoadProfiles: No profiles in the storage yet.");
                            }

                            if (device == null)
                            {
                                _logger.Debug("LoadProfiles: Device is null.");
                            }
                        }
                    }

                    //Add an Active Profile Name
                    if (active != null)
                    {
                        // Caches a separate Profile carrying only device, name and id as the
                        // active record. A device with no profiles gets no entry here, and Add,
                        // Duplicate or Import create one later.
                        ProfileInfo info = new ProfileInfo();
                        Profile pr = new Profile();
                        pr.Device = device;
                        pr.Name = active.Name;
                        pr.ProfileId = active.ProfileId;
                        info.ActiveProfile = pr;

                        if (!_profiles.TryAdd(device.Handle, info))
                        {
                            _logger.Error(string.Format("Failed to add {0} to collection.",info.ActiveProfile));
                        }
                    }
                }

                // Fills the list for both a new entry and a reloaded one. It is skipped when no
                // entry exists because no profile was found.
                if (profiles != null && _profiles.ContainsKey(device.Handle))
                {                    
                    _profiles[device.Handle].Profiles.AddRange(profiles);
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Lists the files under path and reads each one whose base file name passes the utility's
        /// validity check; Add and Duplicate write profiles under their ProfileId string. Files
        /// that fail the check or fail to read are skipped. The result is a list in every case,
        /// empty when listing fails or an exception occurs, so callers get no null.
        /// </summary>
        private List<Profile> ReadProfiles(string path, Device device)
        {
            List<Profile> retval = new List<Profile>();
            
            try 
            {
                if (_server == null || _profiles == null)
                {
                    return retval;
                }

                List<string> files = new List<string>();

                if (!_server.ReadFiles(path, ref files))
                {
                    return retval;
                }

                foreach (string file in files)
                {
                    if (!_util.IsValid(Path.GetFileNameWithoutExtension(file)))
                    {
                        _logger.Error("Encountered invalid guid during ReadProfiles.");
                        continue;
                    }

                    Profile pr = new Profile();
                    // Folder and base name are passed separately, the same folder-and-name pair
                    // that Write is given when a profile is stored.
                    if (_server.Read(Path.GetDirectoryName(file), Path.GetFileNameWithoutExtension(file), ref pr))
                    {                        
                        retval.Add(pr);
                    }                    
                }
                                
                return retval;
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e.Message));
                return retval;
            }
        }

        /// <summary>
        /// Removes the device's cache entry. A device that was never loaded, such as one without
        /// the Profile feature, only produces an error log.
        /// </summary>
        private void UnloadProfiles(Device device)
        {
            try
            {
                if ((device == null) || (_profiles == null))
                {
                    return;
                }



                ProfileInfo info = new ProfileInfo();
                if(!_profiles.TryRemove(device.Handle,out info))
                {
                    _logger.Error("Failed to remove profile info");
                }                
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Reads the stored active-profile record for a device. It starts from a new Profile,
        /// returned as is when the device or path is missing. Otherwise the result is whatever the
        /// server read leaves in it, and exceptions are only logged.
        /// </summary>
        private Profile GetActiveProfile(Device device)
        {
            Profile profile = new Profile();

            if (device == null)
            {
                return profile;
            }

            string path = _util.GetActiveProfileFilePath(device);
            string name = _util.GetActiveProfileFileName();

            if (string.IsNullOrEmpty(path))
            {
                return profile;
            }

            try
            {
                if (_server != null)
                {
                    _server.Read(path, name, ref profile);                    
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e.Message));
            }

            return profile;
        }

        public int Id
        {
            get;
            set;
        }

        /// <summary>
        /// Creates a profile with a fresh GUID and a generated default name, then adds it to the
        /// device's cached list. If the device has no entry, one is created with the new profile as
        /// its active record. It writes the profile file and notifies the lighting resolvers only
        /// if that write succeeds, then makes the profile active through Set. Only Device is read
        /// from the ref argument, which is replaced by the new profile. Returns Set's result, or
        /// false if no name could be generated or an exception occurred.
        /// </summary>
        public virtual bool Add(ref Profile item)
        {
            try 
            {
                string newName = string.Empty;

                if (!GenerateName(item.Device,ref newName))
                {
                    return false;
                }

                Profile pr = new Profile();
                pr.ProfileId = Guid.NewGuid();
                pr.Name = newName;
                pr.Device = item.Device;

                if (_profiles != null)
                {
                    if (_profiles.ContainsKey(item.Device.Handle))
                    {
                        _profiles[item.Device.Handle].Profiles.Add(pr);
                    }
                    else
                    {
                        ProfileInfo i = new ProfileInfo();
                        i.ActiveProfile = pr;
                        i.Profiles.Add(pr);

                        if (!_profiles.TryAdd(item.Device.Handle, i))
                        {
                            _logger.Error(string.Format("Failed to add {0} to collection.", i.ActiveProfile));
                        }
                    }
                }

                if (_server.Write(_util.GetProfileFilePath(pr.Device), pr.ProfileId.ToString(), pr))
                {
                    // Each resolver gets the new profile plus the cached active record, which is
                    // still the previous one unless the entry was just created with this profile.
                    GetLightingDataResolver(item.Device).OnAddProfile(pr, _profiles[item.Device.Handle].ActiveProfile);                
                    _logoLightResolver.OnAddProfile(pr, _profiles[item.Device.Handle].ActiveProfile);
                    _basicLightResolver.OnAddProfile(pr, _profiles[item.Device.Handle].ActiveProfile);
                }

                // Runs whether or not the file write succeeded; Set writes the active-profile file
                // and fires the switch notifications when that write works.
                bool result = Set(pr);

                item = pr;

                return result;
            }
            catch(Exception e)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e.Message));
                return false;
            }
        }

        /// <summary>
        /// Picks the first unused name in the sequence "&lt;base&gt;", "&lt;base&gt; 1",
        /// "&lt;base&gt; 2" and so on, comparing case-insensitively with the device's cached names.
        /// A device with no cache entry gets the base name directly. Fails when the chosen name is
        /// longer than _MAXNAMELENGTH.
        /// </summary>
        private bool GenerateName(Device device, ref string newName)
        {
            string name = string.Format("{0}", _PROFILENAME);

            int i = 0;

            if (_profiles == null)
            {
                return false;
            }

            ProfileInfo info = new ProfileInfo();
            if(!_profiles.TryGetValue(device.Handle, out info))
            {
                newName = name;
                return true;
            }

            // Example: with "PC1-Default" and "pc1-default 1" cached, the loop tries "PC1-Default
            // 1" and then "PC1-Default 2", which is free.
            while (info.Profiles.FindIndex(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) != -1)
            {
                name = string.Format("{0} {1}", _PROFILENAME, ++i);
            }

            if (name.Length > _MAXNAMELENGTH)
            {
                _logger.Error(string.Format("{0}: Name exceeds maximum character allowed.", 
                    MethodBase.GetCurrentMethod().Name));
                return false;
            }
            else
            {
                newName = name;
                return true;
            }
        }

        /// <summary>
        /// Strips a trailing " (n)" copy suffix from newName. Only when such a suffix was stripped,
        /// the rest is cut to _MAXNAMELIMIT characters. It then appends the first free " (n)"
        /// counter, comparing case-insensitively with the device's cached names; a device with no
        /// cache entry keeps the stripped name. Example: duplicating "Race (2)" while "Race", "Race
        /// (1)" and "Race (2)" are cached strips to "Race", then tries "Race (1)", "Race (2)" and
        /// returns "Race (3)". Fails when the result is longer than _MAXNAMELENGTH.
        /// </summary>
        private bool GenerateDuplicateName(Device device, ref string newName)
        {
            //Remove Double Digit
            string regexPattern = @" \(\d+\)(?!.* \(\d+\))";

            // Create a Regex
            Regex rg = new Regex(regexPattern);
            // The negative lookahead makes the match the last " (n)" in the name. For "Lap (1)
            // (3)" it matches " (3)", which leaves "Lap (1)".
            string duplicatePattern = rg.Match(newName).Value;
            // No match keeps the name as is. For "A (1) B" a match exists but is not at the end,
            // so the length check below leaves the name intact.
            if (duplicatePattern.Length > 0)
            {
                //Extract string before first occurence
                string cleanName = newName.Remove(newName.LastIndexOf(duplicatePattern), newName.Length - newName.LastIndexOf(duplicatePattern));

                //check if determined string before occurence + index of a regex string is equal to newName so it ensures it is the last occurence of regex within the newName
                if ((cleanName.Length + duplicatePattern.Length) == newName.Length)
                {
                    newName = cleanName;

                    // Truncation applies only to a name whose suffix was stripped, leaving room
                    // for the counter added below.
                    if (newName.Length > _MAXNAMELIMIT)
                    {
                        //Pull digit
                        newName = newName.Substring(0, _MAXNAMELIMIT);
                    }
                }
            }

            
            string name = string.Format("{0}", newName);

            int i = 0;

            if (_profiles == null)
            {
                return false;
            }

            ProfileInfo info = new ProfileInfo();
            if (!_profiles.TryGetValue(device.Handle, out info))
            {
                newName = name;
                return true;
            }

            while (info.Profiles.FindIndex(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) != -1)
            {
                name = string.Format("{0} ({1})", newName, ++i);
            }

            if (name.Length > _MAXNAMELENGTH)
            {
                _logger.Error(string.Format("{0}: Name exceeds maximum character allowed.",
                    MethodBase.GetCurrentMethod().Name));
                return false;
            }
            else
            {
                newName = name;
                return true;
            }
        }

        /// <summary>
        /// Sets item to the number of cached profiles for the device, 0 when the device has no
        /// entry, and returns true. Returns false only when the cache is missing or an exception
        /// occurs, such as a null device.
        /// </summary>
        public virtual bool Count(Device device,ref int item)
        {
            try 
            {
                item = 0;
                if (_profiles == null)
                {
                    return false;
                }

                ProfileInfo info = new ProfileInfo();
                if (_profiles.TryGetValue(device.Handle, out info))
                {
                    item = (info.Profiles != null) ? info.Profiles.Count() : 0;
                }

                return true;
            }
            catch(Exception e)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e.Message));
                return false;
            }
        }

        /// <summary>
        /// Refuses when the device has one profile or fewer, so the last profile is kept; the
        /// exception thrown for that case is caught and becomes false. Otherwise it deletes the
        /// profile's feature storage folder and its profile file, treating either success as
        /// success. It then removes the item from the cached list, and a failed removal makes the
        /// result false.
        /// </summary>
        public virtual bool Delete(Profile item)
        {
            bool result = false;
            try 
            {
                if (item != null && item.Device != null && _server != null)
                {
                    int count = 0;
                    if (!Count(item.Device, ref count) || count <= 1)
                    {
                        throw new Exception("Profile count is invalid to conduct operation.");
                    }                    

                    result = _server.DeleteFolder(_util.GetFeatureStoragePath<Profile>(item, item.ProfileId.ToString()));
                    result = _server.Delete(_util.GetProfileFilePath(item.Device), item.ProfileId.ToString()) || result;

                    if (_profiles.ContainsKey(item.Device.Handle) && _profiles[item.Device.Handle].Profiles != null)
                    {
                        // List.Remove finds the entry through Equals, so it removes the cached
                        // profile only if item compares equal to it.
                        result = _profiles[item.Device.Handle].Profiles.Remove(item) && result;                        
                    }
                }
                else
                {
                    _logger.Error(string.Format("{0}: Invalid data.",MethodBase.GetCurrentMethod().Name));
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e.Message));
                return false;
            }

            if (result)
            {
                // Runs outside the try and only on a true result, so linked games stay linked when
                // any step failed.
                _gamesResolver.UnlinkAllGamesOnDeleteProfile(item);
            }

            return result;
        }

        /// <summary>
        /// With a non-empty ProfileId, replaces item with the cached profile of that id, or returns
        /// false if there is none. Otherwise it returns the cached active record. If that record's
        /// id is no longer in the list, it falls back to the first cached profile and writes it as
        /// the stored active profile, but leaves the cached ActiveProfile unchanged. An unknown
        /// device gives false.
        /// </summary>
        public virtual bool Get(ref Profile item)
        {
            bool result = false;
            try
            {
                if (_profiles == null)
                {
                    return false;
                }

                ProfileInfo info = new ProfileInfo();
                if (_profiles.TryGetValue(item.Device.Handle, out info))
                {
                    if ((item.ProfileId != null) && (item.ProfileId != Guid.Empty))
                    {
                        Guid id = item.ProfileId;
                        item = info.Profiles.FirstOrDefault(p => p.ProfileId == id);
                    }
                    else
                    {
                        Profile active = info.ActiveProfile;

                        if (info.Profiles.FirstOrDefault(p => p.ProfileId == active.ProfileId) == null)
                        {
                            _logger.Error("Get: active Profile is null!");
                            active = info.Profiles.FirstOrDefault();

                            //Write a default profile to storage
                            string actPath = _util.GetActiveProfileFilePath(item.Device);
                            string actName = _util.GetActiveProfileFileName();

                            if ((active != null) &&
                                (item != null) && (item.Device != null) &&
                                _server != null &&
                                !(string.IsNullOrEmpty(actPath)))
                            {
                                _server.Write(actPath, actName, active, default(SettingSaveTypeEnum));
                            }
                        }
                        // Without a fallback this hands back the cached ActiveProfile object
                        // itself, which after LoadProfiles carries only device, name and id.
                        item = active;
                    }

                    result = (item != null);
                }

            }
            catch (Exception e)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e.Message));
                return false;
            }
            return result;
        }

        /// <summary>
        /// Returns the profile at index in the device's cached list, so item.Device must be set on
        /// input to pick the list. Indices outside 0 to Count-1, or an unknown device, give false.
        /// </summary>
        public virtual bool GetAt(int index, ref Profile item)
        {
            bool result = false;
            try 
            {
                if (_profiles == null)
                {
                    return false;
                }

                ProfileInfo info = new ProfileInfo();

                if (_profiles.TryGetValue(item.Device.Handle, out info) && info.Profiles != null && 
                    index < info.Profiles.Count() && index > -1)
                {
                    item = info.Profiles[index];
                    result = (item != null);
                }
            }
            catch(Exception e)
            {
                _logger.Error(string.Format("{0}: {1}",e.Message, MethodBase.GetCurrentMethod().Name));
                return false;
            }
            return result;
        }

        /// <summary>
        /// The name must be non-blank and at most _MAXNAMELENGTH after trimming. It is rejected if
        /// any cached profile of the device already has exactly that trimmed name; this check is
        /// case-sensitive, unlike name generation. The untrimmed name is what gets stored on the
        /// cached entry found by ProfileId, and the profile file is rewritten. Example: " Lap " is
        /// refused when "Lap" exists but accepted when only "lap" does. For the active profile the
        /// active record is renamed too, and Set's result decides the return value.
        /// </summary>
        public virtual bool Rename(Profile item)
        {
            bool result = false;
            try 
            {
                if ((item == null) || (item.Device == null) || (_profiles == null))
                {
                    return false;
                }

                if (item.Name.Trim().Length == 0 || item.Name.Trim().Length > _MAXNAMELENGTH)
                {
                    _logger.Error(string.Format("{0}: Invalid name. Either it's blank or exceeds maximum character allowed.",
                        MethodBase.GetCurrentMethod().Name));
                    return false;
                }

                ProfileInfo info = new ProfileInfo();

                if (!_profiles.TryGetValue(item.Device.Handle, out info))
                {
                    return false;
                }

                if (info.Profiles.FindIndex(x => x.Name.Equals(item.Name.Trim(), StringComparison.Ordinal)) != -1)
                {
                    _logger.Error(string.Format("{0}: Same name found!",
                    MethodBase.GetCurrentMethod().Name));
                    return false;
                }


                int index = info.Profiles.FindIndex(x => x.ProfileId == item.ProfileId);

                if (index != -1)
                {
                    _profiles[item.Device.Handle].Profiles[index].Name = item.Name;

                    if (_server != null)
                    {
                        // Writes the caller's item rather than the cached object, so the file
                        // holds whatever fields item carries.
                        result = _server.Write(_util.GetProfileFilePath(item.Device), item.ProfileId.ToString(), item);                        
                    }

                    //Check if it's an Active Profile
                    if (info.ActiveProfile != null && info.ActiveProfile.ProfileId != null)
                    {
                        if (info.ActiveProfile.ProfileId == item.ProfileId)
                        {
                            _profiles[item.Device.Handle].ActiveProfile.Name = item.Name;
                            result = Set(item);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e.Message));
                return false;
            }

            return result;
        }

        /// <summary>
        /// Makes item the device's active profile. It checks the id string with the utility's
        /// validator, then writes item to the active-profile file. If the device has a cache entry,
        /// it notifies each lighting resolver with the new and previous active profile, only after
        /// a successful write. The cached ActiveProfile is then replaced even when the write
        /// failed, and the return value reports the write.
        /// </summary>
        public virtual bool Set(Profile item)
        {
            bool result = false;

            if (!_util.IsValid(item.ProfileId.ToString()))
            {
                _logger.Error("Encountered invalid guid during Set");
                return false;
            }

            try 
            {

                string path = _util.GetActiveProfileFilePath(item.Device);
                string name = _util.GetActiveProfileFileName();

                if ((item != null) && (item.Device != null) && 
                    (_server != null) && !string.IsNullOrEmpty(path))
                {
                    result = _server.Write(path, name, item, default(SettingSaveTypeEnum));
                    if (_profiles.ContainsKey(item.Device.Handle))
                    {
                        if (result)
                        {
                            // Resolvers receive the previous active record as the second argument,
                            // so this has to run before the assignment below.
                            GetLightingDataResolver(item.Device).OnSwitchProfile(item, _profiles[item.Device.Handle].ActiveProfile);
                            _logoLightResolver.OnSwitchProfile(item, _profiles[item.Device.Handle].ActiveProfile);
                            _basicLightResolver.OnSwitchProfile(item, _profiles[item.Device.Handle].ActiveProfile);
                        }

                        // From here on the cache holds the caller's object as the active record.
                        _profiles[item.Device.Handle].ActiveProfile = item;
                    }
                }
                else
                {
                    _logger.Error(string.Format("{0}: Invalid data.",
                    MethodBase.GetCurrentMethod().Name));
                }
                
            }
            catch(Exception e)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e.Message));
                return false;
            }

            return result;
        }

        /// <summary>
        /// Builds a new record with a fresh GUID, a name from GenerateDuplicateName and item's
        /// Device; no other fields of item are copied here. The record is added to the cache,
        /// creating the entry with it as active if needed, and its file is written. On a successful
        /// write the lighting resolvers receive both the source and the copy through
        /// OnDuplicateProfile. The copy is then made active through Set and returned through the
        /// ref argument, with Set's result.
        /// </summary>
        public virtual bool Duplicate(ref Profile item)
        {
            try
            {
                string newName = item.Name;

                if (!GenerateDuplicateName(item.Device, ref newName))
                {
                    return false;
                }

                Profile pr = new Profile();
                pr.ProfileId = Guid.NewGuid();
                pr.Name = newName;
                pr.Device = item.Device;

                if (_profiles != null)
                {
                    if (_profiles.ContainsKey(item.Device.Handle))
                    {
                        _profiles[item.Device.Handle].Profiles.Add(pr);
                    }
                    else
                    {
                        ProfileInfo i = new ProfileInfo();
                        i.ActiveProfile = pr;
                        i.Profiles.Add(pr);

                        if (!_profiles.TryAdd(item.Device.Handle, i))
                        {
                            _logger.Error(string.Format("Failed to add {0} to collection.", i.ActiveProfile));
                        }
                    }
                }

                if (_server.Write(_util.GetProfileFilePath(pr.Device), pr.ProfileId.ToString(), pr))
                {
                    GetLightingDataResolver(item.Device).OnDuplicateProfile(item, pr);                    
                    _logoLightResolver.OnDuplicateProfile(item, pr);
                    _basicLightResolver.OnDuplicateProfile(item, pr);
                }

                bool result = Set(pr);

                item = pr;

                return result;
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e.Message));
                return false;
            }
        }

        /// <summary>
        /// Adds a supplied profile and keeps its ProfileId, which must pass the utility's
        /// validator. The name is made unique with GenerateDuplicateName, and the import fails if
        /// the device's list already holds that id. The profile is cached and its file written, but
        /// it is not made active and no lighting resolver is notified. A device with no entry gets
        /// one whose ActiveProfile is the blank Profile from ProfileInfo's constructor. The write
        /// result is not checked, so true means only that the cache was updated.
        /// </summary>
        public virtual bool Import(ref Profile item)
        {
            try
            {
                if (!_util.IsValid(item.ProfileId.ToString()))
                {
                    _logger.Error("Encountered invalid guid during Import");
                    return false;
                }

                string newName = item.Name;

                if (!GenerateDuplicateName(item.Device, ref newName))
                {
                    return false;
                }

                item.Name = newName;

                if (_profiles.ContainsKey(item.Device.Handle))
                {                                     
                    Guid guidProfile = item.ProfileId;
                    // The id check happens after item.Name has already been rewritten, so a
                    // rejected import still leaves the caller's item renamed.
                    if(_profiles[item.Device.Handle].Profiles.FindIndex(p => p.ProfileId == guidProfile) >= 0)
                   {
                       _logger.Warn(string.Format("{0}: Import failed. Profile[{1}] exists.",
                        MethodBase.GetCurrentMethod().Name,
                        item.ProfileId));
                       return false;
                   }
                   _profiles[item.Device.Handle].Profiles.Add(item);
                }
                else
                {
                    ProfileInfo i = new ProfileInfo();
                    i.Profiles.Add(item);
                    if (!_profiles.TryAdd(item.Device.Handle, i))
                    {
                        _logger.Error(string.Format("Failed to add {0} to collection.", i.ActiveProfile));
                    }
                }

                _server.Write(_util.GetProfileFilePath(item.Device), item.ProfileId.ToString(), item);

                return true;
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e.Message));
                return false;
            }
        }


        /// <summary>
        /// Returns the lighting resolver whose Id equals the device's product ID, else the one with
        /// Id 0, or null when neither is registered.
        /// </summary>
        private IDataLightingResolver GetLightingDataResolver(Device device)
        {
            IDataLightingResolver actionLightingResolver = _lightingResolvers.FirstOrDefault(resolver => resolver.Id == device.Product_ID);

            //If Card not found, fallback to the default data_lighting_resolver
            if (actionLightingResolver == null)
            {
                actionLightingResolver = _lightingResolvers.FirstOrDefault(resolver => resolver.Id == 0);
            }

            return actionLightingResolver;
        }
    }
}
