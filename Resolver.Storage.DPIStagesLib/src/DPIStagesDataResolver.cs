/*
 * Keeps each profile's DPI stage list and active stage in persistent storage and in an in-memory
 * cache keyed by profile id, and keeps them in step with DPI events reported by the device. Get
 * serves from the cache first, then reads storage, and if that fails it calls Add, which seeds the
 * item from a default file and writes it out. Set and Delete change or remove the stored file
 * first and touch the cache only when that succeeds. Both event handlers look up a device by its
 * handle, load its current stages through Get, change them, and save them through Set.
 */
using Common.Configurator;
using Common.DeviceCallbacks;
using Common.Internal;
using Common.Storage;
using Common.Storage.Basic;
using Contract.Common;
using Contract.DPIStagesLib;
using Resolver.Storage.CacheLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Common.ProfileLib;
using Common.BrisaRia.Accounts;
using System.Diagnostics.CodeAnalysis;

namespace Resolver.Storage.DPIStagesLib
{
    /// <summary>
    /// Each cache entry is keyed by the profile's ProfileId, so stages for different profiles are
    /// kept apart.
    /// </summary>
    public class DPIStagesDataResolver : StorageCache<Guid, DPIStages>, IDataFeatureResolver<DPIStages>
    {
        protected readonly ITextLogger _logger;
        protected IServerWriter _writer;
        /// <summary>
        /// Add is the only method that reads through _reader, to load the default file.
        /// </summary>
        protected ILocalWriter _reader;
        protected Utility _util;
        /// <summary>
        /// The profile resolver with Id 0, or null. Set refuses to run without it, and GetProfileId
        /// returns false.
        /// </summary>
        private readonly IDataProfileResolver _profile;
        private readonly IDPICallback _dpiCallback;
        private readonly IConfiguratorManager _manager;

        public DPIStagesDataResolver(
            ITextLogger logger,
            IServerWriter writer,
            ILocalWriter reader,
            Utility util,
            IEnumerable<IDataProfileResolver> profiles,
            IDPICallback dpiCallback,
            IConfiguratorManager manager,
            IAccounts accounts
        )
            : base(logger, accounts)
        {
            _logger = logger;
            _writer = writer;
            _reader = reader;
            _util = util;
            // FirstOrDefault leaves _profile null when no resolver has Id 0, and every later Set
            // call then fails.
            _profile = profiles.FirstOrDefault(resolver => resolver.Id == 0);
            _manager = manager;
            _dpiCallback = dpiCallback;
            _dpiCallback.DPIChangeEvent += _dpiCallback_DPIChangeEvent;
            _dpiCallback.DPIStageSwitchEvent += _dpiCallback_DPIStageSwitchEvent;
            Id = 0; // Store Id as 0 as default. We will update the Id once the _profile is updated
        }

        /// <summary>
        /// Writes the DPI reported by the device into the active stage and saves it. With Active 2
        /// and three stages, Stages[2] gets x and y; with Active 3, the guard below returns without
        /// saving.
        /// </summary>
        public virtual void _dpiCallback_DPIChangeEvent(long handle, uint x, uint y)
        {
            var device = _manager.FindDevice(handle);

            if (device == null)
            {
                _logger.Error("_dpiCallback_DPIChangeEvent: Can't find device");

                return;
            }

            // Only Device is filled in here, and Get supplies the profile, stages and active
            // index.
            var dpiStagesContract = new DPIStages
            {
                Device = device
            };

            if (Get(ref dpiStagesContract))
            {
                // Stops the indexer below from throwing when Active points past the end of Stages.
                if (dpiStagesContract.Active >= dpiStagesContract.Stages.Count)
                {
                    return;
                }

                dpiStagesContract.Stages[dpiStagesContract.Active].X = x;
                dpiStagesContract.Stages[dpiStagesContract.Active].Y = y;

                if (!Set(dpiStagesContract))
                {
                    _logger.Error("_dpiCallback_DPIChangeEvent: Failed to set DPIStages");
                }
            }
            else
            {
                _logger.Error("_dpiCallback_DPIChangeEvent: Can't get active DPIStages feature");
            }
        }

        /// <summary>
        /// Records the stage that the device switched to as the active one and saves it.
        /// </summary>
        public virtual void _dpiCallback_DPIStageSwitchEvent(long handle, int index, uint x, uint y)
        {
            var device = _manager.FindDevice(handle);

            if (device == null)
            {
                _logger.Error("_dpiCallback_DPIStageSwitchEvent: Can't find device");

                return;
            }

            var dpiStagesContract = new DPIStages
            {
                Device = device
            };

            if (Get(ref dpiStagesContract))
            {
                // The index is stored as given. The change handler's guard is what keeps a later
                // Active beyond Stages from being used as an index.
                dpiStagesContract.Active = index;

                if (!Set(dpiStagesContract))
                {
                    _logger.Error("_dpiCallback_DPIStageSwitchEvent: Failed to set DPIStages");
                }
            }
            else
            {
                _logger.Error("_dpiCallback_DPIStageSwitchEvent: Can't get active DPIStages feature");
            }
        }

        public int Id { get; set; }

        /// <summary>
        /// Seeds item from the default file when that file can be read, resolves the profile id if
        /// needed, writes item to the profile's storage path, and caches it on success. If the
        /// default read fails, item keeps the stages it already had and is still written.
        /// </summary>
        public virtual bool Add(ref DPIStages item)
        {
            var retVal = false;

            try
            {
                if (item == null)
                {
                    return retVal;
                }

                if (string.IsNullOrEmpty(item.Device.Product_ID.ToString()))
                {
                    return retVal;
                }

                // Check if file is present in repository and read file
                var obj = item;
                var profile = item.Profile;
                // obj starts as item, so Read may fill it in place or replace it. Only Stages and
                // Active are copied back, which leaves item's Profile, Device and Feature as they
                // were.
                retVal = _reader.Read(_util.GetDefaultFilePath(item), ref obj);
                if (retVal && obj != null)
                {
                    item.Stages.Clear();
                    item.Stages.AddRange(obj.Stages);
                    item.Active = obj.Active;
                }

                // An empty or missing profile id is resolved first, because it forms part of the
                // storage path.
                if ((profile == null) || profile.ProfileId.Equals(Guid.Empty))
                {
                    GetProfileId(ref profile);
                }

                // Store file to repository
                retVal = _writer.Write(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()),item.Feature.Id.ToString(), item);

                // Update local cache, if file is successfully written to repository
                if (retVal)
                {
                    base.Add(item.Profile.ProfileId, item);
                }
            }
            catch (Exception e)
            {
                // Every exception is logged and turned into false, so callers only ever see a
                // success flag.
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
                return false;
            }

            return retVal;
        }

        /// <summary>
        /// Removes the stored file for the item's profile and feature, then drops the cache entry
        /// for that profile id. It logs "Invalid data" and returns false when the item, its
        /// profile, its device or the writer is missing.
        /// </summary>
        public virtual bool Delete(DPIStages item)
        {
            var retVal = false;

            try
            {
                if ( (item != null) && (item.Profile != null) 
                    && (!string.IsNullOrEmpty(item.Profile.ProfileId.ToString())) 
                    && (item.Device != null) 
                    && (!string.IsNullOrEmpty(item.Device.Product_ID.ToString()))
                    && (_writer != null) )
                {

                    // Delete file from repository
                    retVal = _writer.Delete(_util.GetFeatureStoragePath(item, item.Profile.ProfileId.ToString()),item.Feature.Id.ToString());

                    //Update local cache, if file is successfully deleted from repository
                    if (retVal)
                    {
                        // The cache is cleared only after the storage delete succeeds, so a failed
                        // delete leaves both in place.
                        base.Delete(item.Profile.ProfileId);
                    }
                }
                else
                {
                    _logger.Error($"{MethodBase.GetCurrentMethod().Name}: Invalid data.");
                }
            }
            catch (Exception e)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
                return false;
            }

            return retVal;
        }

        /// <summary>
        /// Fills item for its device's profile in this order: resolve an empty profile id, try the
        /// cache, read storage, and fall back to Add. Because item is passed by ref, the storage
        /// read may replace the caller's object.
        /// </summary>
        public virtual bool Get(ref DPIStages item)
        {
            var retVal = false;

            try
            {
                if ((item != null) && (item.Device != null) 
                    && (!string.IsNullOrEmpty(item.Device.Product_ID.ToString()))
                    && (_writer != null))
                {
                    var profile = item.Profile;
                    // The device is kept on the profile so it can be put back after a storage read
                    // replaces item.
                    profile.Device = item.Device;
                    if (item.Profile.ProfileId == Guid.Empty)
                    {
                        GetProfileId(ref profile);
                    }
                    // Check in cache, if the information is available in local cache
                    DPIStages dpiStagesCache;
                    // On a cache hit only Stages and Active are copied into item, and item keeps
                    // its own object reference.
                    if (base.Get(profile.ProfileId, out dpiStagesCache))
                    {
                        item.Stages.Clear();
                        item.Stages.AddRange(dpiStagesCache.Stages);
                        item.Active = dpiStagesCache.Active;
                        retVal = true;
                    }
                    else
                    {
                        // Get file from repository
                        retVal = _writer.Read(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()), item.Feature.Id.ToString(), ref item);
                        // The stored copy may lack the runtime profile and device, so both are put
                        // back from the values held before the read.
                        item.Profile = profile;
                        item.Device = profile.Device;

                        if (!retVal)
                        {
                            _logger.Warn($"Failed to get {item.Feature.Name} from storage. Adding default.");
                            // Add default into well known path as well as in our cache
                            if (Add(ref item))
                            {
                                // Put back again, because Add also takes item by ref.
                                item.Profile = profile;
                                item.Device = profile.Device;
                                retVal = true;
                            }
                            else
                            {
                                _logger.Error($"Failed to add default profile for {item.Feature.Name}.");
                            }
                        }
                        // Update local cache, if file is successfully read from repository
                        if (retVal)
                        {
                            // Reached after a storage read or a default add, never after a cache
                            // hit.
                            base.Add(item.Profile.ProfileId,item);
                        }
                    }
                }
                else
                {
                    _logger.Error($"{MethodBase.GetCurrentMethod().Name}: Invalid data.");
                }
            }
            catch (Exception e)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
                return false;
            }

            return retVal;
        }

        /// <summary>
        /// Writes item to its profile's storage path and replaces the cached entry on success.
        /// Unlike Get, it also needs the profile resolver, so it fails when none with Id 0 was
        /// found.
        /// </summary>
        public virtual bool Set(DPIStages item)
        {
            var retVal = false;

            try
            {
                if ((item != null) && (item.Device != null) 
                    && (!string.IsNullOrEmpty(item.Device.Product_ID.ToString()))
                    && (_writer != null) 
                    && (_profile != null))
                {
                    var profile = item.Profile;
                    profile.Device = item.Device;
                    if (item.Profile.ProfileId == Guid.Empty)
                    {
                        GetProfileId(ref profile);
                    }
                    // Store file to repository
                    retVal = _writer.Write(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()), item.Feature.Id.ToString(), item);

                    // Update local cache, if file is successfully written to repository
                    if (retVal)
                    {
                        // The cache is updated only after a successful write, so it never holds a
                        // value that storage rejected.
                        base.Set(item.Profile.ProfileId, item);
                    }
                }
                else
                {
                    _logger.Error($"{MethodBase.GetCurrentMethod().Name}: Invalid data.");
                }
            }
            catch (Exception e)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
                return false;
            }

            return retVal;
        }

        /// <summary>
        /// Lets the profile resolver fill a separate reference, then copies ProfileId and Name back
        /// onto item. A failed lookup leaves item unchanged. The result is true only when Name is
        /// non-empty, and a null Name ends in the catch and returns false.
        /// </summary>
        private bool GetProfileId(ref Contract.Common.Profile item)
        {
            if (_profile == null)
                return false;

            try
            {
                var profile = item;
                if (_profile.Get(ref profile))
                {
                    item.ProfileId = profile.ProfileId;
                    item.Name = profile.Name;
                }

                return item.Name.Length > 0;
            }
            catch (Exception e)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
                return false;
            }
        }

    }
}
