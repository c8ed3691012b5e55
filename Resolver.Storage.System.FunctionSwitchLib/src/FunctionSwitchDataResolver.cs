/*
 * Stores function switch settings per profile: a server-side writer holds one entry per feature,
 * kept under a path built from the item and its profile ID, while an in-memory cache inherited
 * from the base class keeps items keyed by profile ID. Add seeds an item from a local default file
 * before writing it. Get tries the cache, then storage, and finally falls back to Add. Set and
 * Delete change storage first and touch the cache only when that succeeds. A missing profile ID is
 * filled in from the profile resolver with ID 0.
 */
using System;
using System.Reflection;
using Resolver.Storage.CacheLib;
using Common.Configurator;
using Common.Internal;
using Common.ProfileLib;
using Common.BrisaRia.Accounts;
using Common.Storage;
using Common.Storage.Basic;
using Contract.System.FunctionSwitchLib;
using System.Collections.Generic;
using System.Linq;
using Contract.Common;

namespace Resolver.Storage.System.FunctionSwitchLib
{
    /// <summary>
    /// Cache entries are keyed by profile ID, not feature ID.
    /// </summary>
    public class FunctionSwitchDataResolver : StorageCache<Guid, FunctionSwitch>,
        IDataFeatureResolver<FunctionSwitch>
    {
        private readonly ITextLogger _logger;
        /// <summary>
        /// Server-side store used for every persistent read, write and delete.
        /// </summary>
        private IServerWriter _writer;
        /// <summary>
        /// Used only to load the default file in Add.
        /// </summary>
        private ILocalWriter _reader;
        private Utility _util;
        private readonly IConfiguratorManager _manager;
        /// <summary>
        /// The profile resolver whose Id is 0, or null if none was injected; Set refuses to run
        /// without it.
        /// </summary>
        private readonly IDataProfileResolver _profile;

        public int Id { get; set; }

        public FunctionSwitchDataResolver(ITextLogger logger, IServerWriter writer, ILocalWriter reader, Utility util,
            IConfiguratorManager manager, IEnumerable<IDataProfileResolver> profiles, IAccounts accounts)
            : base(logger, accounts)
        {
            _logger = logger;
            _writer = writer;
            _reader = reader;
            _util = util;
            _manager = manager;
            // FirstOrDefault keeps the first match when several resolvers report ID 0.
            _profile = profiles.FirstOrDefault(resolver => resolver.Id == 0);
            Id = 0;
        }

        /// <summary>
        /// Returns true only when the storage write succeeds; every exception is logged and turned
        /// into false.
        /// </summary>
        public virtual bool Add(ref FunctionSwitch item)
        {
            bool isValid = false;
            try
            {
                if (item != null && !string.IsNullOrEmpty(item.Device.Product_ID.ToString()))
                {
                    FunctionSwitch tmp = item;
                    var profile = item.Profile;
                    // On a successful read, tmp holds the default contents and replaces the
                    // caller's item through the ref parameter.
                    isValid = _reader.Read(_util.GetDefaultFilePath(item), ref tmp);
                    if (isValid && tmp != null)
                    {
                        item = tmp;
                    }

                    // The profile lookup's result is ignored, so the write below still runs if the
                    // ID stays empty.
                    if (profile == null || profile.ProfileId.Equals(Guid.Empty))
                    {
                        GetProfileId(ref profile);
                    }

                    // The storage key is the feature ID inside a folder derived from the profile
                    // ID, so each feature of a profile gets its own entry.
                    isValid = _writer.Write(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()), item.Feature.Id.ToString(), item);

                    if (isValid)
                    {
                        // The cache key comes from item.Profile, which may be the default file's
                        // profile rather than the local profile used for the path above.
                        Add(item.Profile.ProfileId, item);
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e.Message));
                return false;
            }

            return isValid;
        }

        /// <summary>
        /// Removes the stored entry first; the cache entry is dropped only if that delete succeeds.
        /// </summary>
        public virtual bool Delete(FunctionSwitch item)
        {
            bool isValid = false;
            try
            {
                // Any failed check is logged as invalid data, and false is returned.
                if (item != null && item.Profile != null &&
                    !string.IsNullOrEmpty(item.Profile.ProfileId.ToString()) &&
                    item.Device != null &&
                    !string.IsNullOrEmpty(item.Device.Product_ID.ToString()) &&
                    _writer != null)
                {
                    isValid = _writer.Delete(_util.GetFeatureStoragePath(item, item.Profile.ProfileId.ToString()),
                        item.Feature.Id.ToString());

                    if (isValid)
                    {
                        Delete(item.Profile.ProfileId);
                    }
                }
                else
                {
                    _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name,
                        "Invalid data."));
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e.Message));
                return false;
            }

            return isValid;
        }

        /// <summary>
        /// Lookup order is the cache by profile ID, then storage, then a default written through
        /// Add.
        /// </summary>
        public virtual bool Get(ref FunctionSwitch item)
        {
            bool isValid = false;
            try
            {
                if (item != null && item.Device != null &&
                    !string.IsNullOrEmpty(item.Device.Product_ID.ToString()) &&
                    _writer != null)
                {
                    var profile = item.Profile;
                    // This writes to the Profile object the caller shares; a null Profile throws
                    // here, which the catch turns into false.
                    profile.Device = item.Device;

                    // Retrieve profile ID if it isn't in the profile
                    if (item.Profile.ProfileId == Guid.Empty)
                    {
                        GetProfileId(ref profile);
                    }

                    FunctionSwitch fun;
                    if (Get(profile.ProfileId, out fun))
                    {
                        item = fun;
                        isValid = true;
                    }
                    else
                    {
                        // A read by ref may replace item, which is why Profile and Device are put
                        // back right after.
                        isValid = _writer.Read(
                            _util.GetFeatureStoragePath(item, profile.ProfileId.ToString()),
                            item.Feature.Id.ToString(),
                            ref item);

                        item.Profile = profile;
                        item.Device = profile.Device;

                        if (!isValid)
                        {
                            _logger.Warn(string.Format("Failed to get {0} from storage. Adding default.", item.Feature.Name));
                            // Add reloads defaults and may replace item again, so the profile and
                            // device are restored once more.
                            if (Add(ref item))
                            {
                                item.Profile = profile;
                                item.Device = profile.Device;
                                isValid = true;
                            }
                            else
                            {
                                _logger.Error(string.Format("Failed to add default profile for {0}.", item.Feature.Name));
                            }
                        }

                        if (isValid)
                        {
                            // Caches whatever was read or defaulted, keyed by its profile ID.
                            Add(item.Profile.ProfileId, item);
                        }
                    }
                }
                else
                {
                    _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, "Invalid data."));
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e.Message));
                return false;
            }

            return isValid;
        }

        /// <summary>
        /// Writes storage first and updates the cache entry only after a successful write.
        /// </summary>
        public virtual bool Set(FunctionSwitch item)
        {
            bool isValid = false;
            try
            {
                if (item != null && item.Device != null &&
                    !string.IsNullOrEmpty(item.Device.Product_ID.ToString()) &&
                    _writer != null && _profile != null)
                {
                    var profile = item.Profile;
                    profile.Device = item.Device;

                    // Retrieve profile ID if it isn't in the profile
                    if (item.Profile.ProfileId == Guid.Empty)
                    {
                        GetProfileId(ref profile);
                    }

                    // Write to storage
                    isValid = _writer.Write(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()), item.Feature.Id.ToString(), item);

                    if (isValid)
                    {
                        Set(item.Profile.ProfileId, item);
                    }
                }
                else
                {
                    _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name,
                        "Invalid data."));
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e.Message));
                return false;
            }

            return isValid;
        }

        /// <summary>
        /// Fills in ProfileId and Name on the caller's Profile from the ID 0 resolver. Because prof
        /// and item refer to the same object, the resolver may already have updated it. Returns
        /// true when the resulting name is non-empty; a null name throws and yields false.
        /// </summary>
        private bool GetProfileId(ref Profile item)
        {
            try
            {
                if (_profile == null) return false;

                // Retrieve profile ID and name from resolver
                Profile prof = item;
                if (_profile.Get(ref prof))
                {
                    item.ProfileId = prof.ProfileId;

                    item.Name = prof.Name;
                }
                return item.Name.Length > 0;
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e.Message));
                return false;
            }
        }
    }
}
