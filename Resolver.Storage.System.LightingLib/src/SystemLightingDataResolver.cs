/*
 * Add, Get and Set first resolve the item's profile id, asking the profile resolver when it is
 * Guid.Empty, then work on the entry at the device's feature storage path for that id, keyed by
 * the feature's id. Storage is written or deleted before the in-memory cache, and the cache
 * changes only when storage succeeds. Get serves the cache, then storage, then falls back to Add,
 * which seeds storage from the device's default file. The cache key is the profile id alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Common.Internal;
using Common.ProfileLib;
using Common.BrisaRia.Accounts;
using Common.Storage;
using Common.Storage.Basic;
using Contract.Common;
using Contract.System.LightingLib;
using Resolver.Storage.CacheLib;

namespace Resolver.Storage.System.LightingLib
{
    /// <summary>
    /// Caches one SystemLighting per profile id on top of the account's feature storage, as the
    /// performance mode and function switch resolvers do; every public method logs and returns
    /// false on failure rather than throwing.
    /// </summary>
    public class SystemLightingDataResolver : StorageCache<Guid, SystemLighting>,
        IDataFeatureResolver<SystemLighting>
    {
        private readonly ITextLogger _logger;
        /// <summary>
        /// Reads, writes and deletes the stored item at the feature storage path, under the
        /// feature's id as key.
        /// </summary>
        private readonly IServerWriter _writer;
        /// <summary>
        /// Used only by Add, to read the device's default file.
        /// </summary>
        private readonly ILocalWriter _reader;
        /// <summary>
        /// Builds both paths: the device's default file and the feature storage path for a profile
        /// id.
        /// </summary>
        private readonly Utility _util;
        /// <summary>
        /// Resolves the active profile when an item arrives with an empty ProfileId; null when no
        /// resolver has Id 0.
        /// </summary>
        private readonly IDataProfileResolver _profile;

        public SystemLightingDataResolver(ITextLogger logger, IServerWriter writer, ILocalWriter reader, Utility util,
            IEnumerable<IDataProfileResolver> profiles, IAccounts accounts) : base(logger, accounts)
        {
            _logger = logger;
            _writer = writer;
            _reader = reader;
            _util = util;
            // Only the profile resolver with Id 0 is used; without it Set always fails.
            _profile = profiles.FirstOrDefault(resolver => resolver.Id == 0);
            Id = 0;
        }

        public int Id { get; set; }

        /// <summary>
        /// Writes the device's default system lighting (its default file, else the contract's
        /// defaults) under the profile and caches it.
        /// </summary>
        public virtual bool Add(ref SystemLighting item)
        {
            try
            {
                if (item == null || item.Device == null)
                {
                    _logger.Error(string.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
                    return false;
                }

                var profile = item.Profile;
                var buffer = item;
                // The default file may replace the whole item, so the caller's profile is kept.
                if (_reader.Read(_util.GetDefaultFilePath(item), ref buffer) && buffer != null)
                {
                    // Only a successful read that yields a non-null item replaces it; otherwise
                    // the caller's item is written as given.
                    item = buffer;
                }
                item.Profile = profile;

                // An empty id is filled from the active profile; if that lookup fails it stays
                // Guid.Empty, and that id is used for the path and the cache key.
                if (profile.ProfileId.Equals(Guid.Empty))
                {
                    GetProfileId(ref profile);
                }

                // The profile id string picks the storage location; the feature id is the entry
                // key inside it.
                var ret = _writer.Write(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()),
                    item.Feature.Id.ToString(), item);
                if (ret)
                {
                    // Cached only after the write succeeds, so a failed write leaves the cache
                    // unchanged.
                    base.Add(profile.ProfileId, item);
                }
                return ret;
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }
        }

        public virtual bool Delete(SystemLighting item)
        {
            try
            {
                // Delete takes ProfileId as given, without resolving an empty one, so the item
                // must carry the id it was stored under.
                if (item != null && item.Profile != null && item.Device != null && _writer != null)
                {
                    var ret = _writer.Delete(_util.GetFeatureStoragePath(item, item.Profile.ProfileId.ToString()),
                        item.Feature.Id.ToString());
                    if (ret)
                    {
                        base.Delete(item.Profile.ProfileId);
                    }
                    return ret;
                }

                _logger.Error(string.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
                return false;
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Cache first, then storage; a profile with nothing stored gets the default, which is
        /// stored and returned.
        /// </summary>
        public virtual bool Get(ref SystemLighting item)
        {
            try
            {
                if (item == null || item.Device == null || _writer == null)
                {
                    _logger.Error(string.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
                    return false;
                }

                var profile = item.Profile;
                // Gives the profile the item's device before the profile lookup below uses it.
                profile.Device = item.Device;
                if (profile.ProfileId == Guid.Empty)
                {
                    GetProfileId(ref profile);
                }

                SystemLighting cached;
                // A hit replaces the caller's item with the cached instance, whatever else the
                // caller's item held.
                if (base.Get(profile.ProfileId, out cached))
                {
                    item = cached;
                    return true;
                }

                var ret = _writer.Read(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()),
                    item.Feature.Id.ToString(), ref item);
                // A stored item carries no profile (it is not serialized), so the resolved one is
                // put back before the cache key is taken.
                item.Profile = profile;

                if (!ret)
                {
                    _logger.Warn(string.Format("Failed to get {0} from storage. Adding default.", item.Feature.Name));
                    // Add writes the default under the same profile id and caches it on success.
                    ret = Add(ref item);
                    if (!ret)
                    {
                        _logger.Error(string.Format("Failed to add default profile for {0}.", item.Feature.Name));
                    }
                }

                // Reached after a storage read or a successful default; either way the item is
                // cached under the profile id.
                if (ret)
                {
                    base.Add(profile.ProfileId, item);
                }
                return ret;
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }
        }

        public virtual bool Set(SystemLighting item)
        {
            try
            {
                // Unlike Get, Set requires the profile resolver even when the item already carries
                // a ProfileId.
                if (item == null || item.Device == null || _writer == null || _profile == null)
                {
                    _logger.Error(string.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
                    return false;
                }

                var profile = item.Profile;
                profile.Device = item.Device;
                if (profile.ProfileId == Guid.Empty)
                {
                    GetProfileId(ref profile);
                }

                var ret = _writer.Write(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()),
                    item.Feature.Id.ToString(), item);
                if (ret)
                {
                    // Replaces any cached entry for the profile, keeping the cache in step with
                    // what was written.
                    base.Set(profile.ProfileId, item);
                }
                return ret;
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Fills in the active profile's id and name; true only when a name was obtained.
        /// </summary>
        private bool GetProfileId(ref Profile item)
        {
            try
            {
                // Without a profile resolver the item is left untouched, so its id stays as it
                // was.
                if (_profile == null)
                {
                    return false;
                }

                var buffer = item;
                // Only the id and name are copied back; the rest of the item is left as it was.
                if (_profile.Get(ref buffer))
                {
                    item.ProfileId = buffer.ProfileId;
                    item.Name = buffer.Name;
                }
                // Checks the item, not the lookup: an item that already had a name gives true even
                // if the lookup failed.
                return !string.IsNullOrEmpty(item.Name);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }
        }
    }
}
