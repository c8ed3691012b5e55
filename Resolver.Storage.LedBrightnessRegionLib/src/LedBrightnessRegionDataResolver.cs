/*
 * Stores and retrieves LED brightness region settings for a device under a profile, keeping a copy
 * in the inherited cache keyed by profile id. Get looks in the cache first, then reads from server
 * storage, and falls back to Add when that read fails. Add takes its values from a default file
 * read through _reader, or from fixed defaults, writes them and caches them. Set writes and then
 * refreshes the cache, and Delete removes the stored record and then the cache entry. A missing
 * profile id is filled in through GetProfileId, and exceptions are logged and returned as false
 * rather than thrown.
 */
using Common.Internal;
using Common.Storage;
using Common.Storage.Basic;
using Contract.LedBrightnessRegionLib;
using System;
using System.Collections.Generic;
using System.Linq;
using Resolver.Storage.CacheLib;
using Contract.Common;
using Common.ProfileLib;
using System.Reflection;
using Common.Configurator;
using Common.BrisaRia.Accounts;

namespace Resolver.Storage.LedBrightnessRegionLib
{
    #region Implementors

    /// <summary>
    /// Feature resolver that combines a profile-keyed cache from the base class with storage writes
    /// and reads, each of which reports success as a bool.
    /// </summary>
    public class LedBrightnessRegionDataResolver : StorageCache<Guid, LedBrightnessRegion>,
        IDataFeatureResolver<LedBrightnessRegion>
    {
        #region Members

        private readonly ITextLogger _logger;
        private IServerWriter _writer;
        private ILocalWriter _reader;
        private Utility _util;
        private readonly IDataProfileResolver _profile;
        private readonly IConfiguratorManager _manager;

        #endregion

        #region Constructor

        public LedBrightnessRegionDataResolver(ITextLogger logger, IServerWriter writer, ILocalWriter reader,
            Utility util, IEnumerable<IDataProfileResolver> profiles, IConfiguratorManager manager, IAccounts accounts)
            :base(logger, accounts)
        {
            _logger = logger;
            _writer = writer;
            _reader = reader;
            _util = util;
            // Takes the first profile resolver whose Id is 0. If none matches this is null, so
            // GetProfileId returns false and Set refuses every item.
            _profile = profiles.FirstOrDefault(resolver => resolver.Id == 0);
            _manager = manager;

            // Id is fixed at 0 here.
            Id = 0;
        }

        #endregion

        #region Properties

        public int Id
        {
            get;
            set;
        }

        #endregion

        #region Interface Calls

        /// <summary>
        /// Seeds item with default values, writes it to storage and caches it. Get calls it when a
        /// stored record cannot be read.
        /// </summary>
        public virtual bool Add(ref LedBrightnessRegion item)
        {
            bool bRet = false;

            try
            {
                if (item != null)
                {
                    if (!String.IsNullOrEmpty(item.Device.Product_ID.ToString()))
                    {
                        LedBrightnessRegion local = item;
                        Profile profile = item.Profile;
                        
                        // local starts as item itself, so a read that fails without replacing it
                        // would still pass the null check. The branch therefore depends on bRet.
                        bRet = _reader.Read<LedBrightnessRegion>(_util.GetDefaultFilePath<LedBrightnessRegion>(item),
                            ref local);

                        if (bRet && local != null)
                        {
                            item.Brightness = local.Brightness;
                            item.RegionId = local.RegionId;
                            item.State = local.State;
                        }
                        else
                        {
                            // Fixed defaults used when no default file can be read: Brightness
                            // 100, RegionId 0, State 1.
                            item.Brightness = 100;
                            item.RegionId = 0;
                            item.State = 1;
                        }

                        // The profile id is only resolved when it is missing or empty. An id that
                        // is already set is used as it is.
                        if (profile == null || profile.ProfileId.Equals(Guid.Empty))
                        {
                            GetProfileId(ref profile);
                        }
                        
                        // The record goes to a path built from the item and the profile id, under
                        // a key taken from the feature id. Set and Delete use the same path and
                        // key.
                        bRet = _writer.Write<LedBrightnessRegion>(
                            _util.GetFeatureStoragePath<LedBrightnessRegion>(item, profile.ProfileId.ToString()),
                            item.Feature.Id.ToString(), item);
                        if (bRet)
                        {
                            // The item is cached only after the write succeeds, so the cache does
                            // not hold values that storage lacks.
                            Add(item.Profile.ProfileId, item);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Every exception in Add is logged with the method name and turned into a false
                // result.
                _logger.Error(String.Format("{0}: {1}", e.Message, MethodBase.GetCurrentMethod().Name));
                return (bRet = false);
            }

            return (bRet);
        }

        /// <summary>
        /// Removes the stored record and then its cache entry. Each failed precondition logs
        /// "Invalid data." and returns false.
        /// </summary>
        public virtual bool Delete(LedBrightnessRegion item)
        {
            bool bRet = false;

            try
            {
                if ((item != null) && (item.Profile != null))
                {
                    if (!String.IsNullOrEmpty(item.Profile.ProfileId.ToString()) && (item.Device != null))
                    {
                        if (!String.IsNullOrEmpty(item.Device.Product_ID.ToString()) && (_writer != null))
                        {
                            bRet = _writer.Delete(_util.GetFeatureStoragePath<LedBrightnessRegion>(item,
                                item.Profile.ProfileId.ToString()), item.Feature.Id.ToString());
                            if (bRet)
                            {
                                // The cache entry is evicted only when the storage delete
                                // succeeds.
                                Delete(item.Profile.ProfileId);
                            }
                        }
                        else
                        {
                            _logger.Error(String.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
                        }
                    }
                    else
                    {
                        _logger.Error(String.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
                    }
                }
                else
                {
                    _logger.Error(String.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
                }
            }
            catch (Exception e)
            {
                _logger.Error(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name ,e.Message));
                return (bRet = false);
            }

            return (bRet);
        }

        /// <summary>
        /// Fills item from the cache, then from storage, then from defaults through Add, in that
        /// order. On success item holds the resolved profile and device.
        /// </summary>
        public virtual bool Get(ref LedBrightnessRegion item)
        {
            bool bRet = false;

            try
            {
                if ((item != null) && (item.Device != null))
                {
                    if (!String.IsNullOrEmpty(item.Device.Product_ID.ToString()) && (_writer != null))
                    {
                        Profile profile = item.Profile;
                        // Attaches the item's device to the profile, so profile resolution and the
                        // storage path both see the same device.
                        profile.Device = item.Device;

                        if (item.Profile.ProfileId == Guid.Empty)
                        {
                            GetProfileId(ref profile);
                        }
                        
                        LedBrightnessRegion folder;

                        // On a cache hit only Brightness, State and RegionId are copied into the
                        // caller's item, and storage is not read.
                        if (base.Get(profile.ProfileId, out folder))
                        {
                            item.Brightness = folder.Brightness;
                            item.State = folder.State;
                            item.RegionId = folder.RegionId;
                            bRet = true;
                        }
                        else
                        {
                            bRet = _writer.Read<LedBrightnessRegion>(
                                _util.GetFeatureStoragePath<LedBrightnessRegion>(item, profile.ProfileId.ToString()),
                                item.Feature.Id.ToString(),
                                ref item);

                            // The read takes item by ref and may hand back a different object, so
                            // the resolved profile and its device are put back on it.
                            item.Profile = profile;
                            item.Device = profile.Device;

                            if (!bRet)
                            {
                                _logger.Warn(String.Format("Failed to get {0} from storage. Adding default.",
                                    item.Feature.Name));
                                // On a read failure Add supplies values from the default file or
                                // the fixed defaults and persists them, so a later Get finds a
                                // stored record.
                                if (Add(ref item))
                                {
                                    item.Profile = profile;
                                    item.Device = profile.Device;
                                    bRet = true;
                                }
                                else
                                {
                                    _logger.Error(String.Format("Failed to add default profile for {0}.",
                                        item.Feature.Name));
                                }
                            }
                            
                            if (bRet)
                            {
                                // A successful load is cached under the profile id, so the next
                                // Get for this profile is served from the cache.
                                base.Add(item.Profile.ProfileId, item);
                            }
                        }
                    }
                    else
                    {
                        _logger.Error(String.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
                    }
                }
                else
                {
                    _logger.Error(String.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
                }
            }
            catch (Exception e)
            {
                _logger.Error(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e.Message));
                return (bRet = false);
            }

            return (bRet);
        }

        /// <summary>
        /// Writes item under its profile and mirrors it into the cache. Unlike Get, it also
        /// requires a profile resolver to be present.
        /// </summary>
        public virtual bool Set(LedBrightnessRegion item)
        {
            bool bRet = false;

            try
            {
                if ((item != null) && (item.Device != null))
                {
                    if (!String.IsNullOrEmpty(item.Device.Product_ID.ToString()) && (_writer != null) &&
                        (_profile != null))
                    {
                        Profile profile = item.Profile;
                        profile.Device = item.Device;
                        if (item.Profile.ProfileId == Guid.Empty)
                        {
                            GetProfileId(ref profile);
                        }

                        bRet = _writer.Write<LedBrightnessRegion>(
                            _util.GetFeatureStoragePath<LedBrightnessRegion>(item, profile.ProfileId.ToString()),
                            item.Feature.Id.ToString(), item);

                        if (bRet)
                        {
                            // The cache is updated only after a successful write, which keeps it
                            // in step with storage.
                            base.Set(item.Profile.ProfileId, item);
                        }
                    }
                    else
                    {
                        _logger.Error(String.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
                    }
                }
                else
                {
                    _logger.Error(String.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
                }
            }
            catch (Exception e)
            {
                _logger.Error(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e.Message));
                return (bRet = false);
            }

            return (bRet);
        }
        #endregion

        #region Helper Functions

        /// <summary>
        /// Asks the profile resolver to fill in the profile, then copies ProfileId and Name onto
        /// item. It returns true when the resulting name is non-empty, and false when there is no
        /// resolver or an exception occurs.
        /// </summary>
        private bool GetProfileId(ref Profile item)
        {
            try
            {
                if (_profile == null)
                {
                    return(false);
                }
                Profile profile = item;

                if (_profile.Get(ref profile))
                {
                    item.ProfileId = profile.ProfileId;
                    item.Name = profile.Name;
                }

                // When the resolver's Get fails, item keeps its own Name, so the result reflects
                // the name it already had.
                return (item.Name.Length > 0);
            }
            catch (Exception e)
            {
                _logger.Error(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e.Message));
                return (false);
            }
        }

        #endregion
    }

    #endregion
}
