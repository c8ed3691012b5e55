/*
 * Loads, stores and caches performance-mode settings per profile, putting an in-memory cache keyed
 * by profile id in front of a storage writer. Get looks in the cache first, then reads storage. If
 * that read fails, Get calls Add, which seeds the item from a default file (or falls back to
 * on-board mode) and writes it. Set and Delete write to or remove from storage first and touch the
 * cache only after that call succeeds. When an item's profile id is empty, GetProfileId fills it
 * in from the profile resolver registered with Id 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Common.Configurator;
using Common.Internal;
using Common.ProfileLib;
using Common.BrisaRia.Accounts;
using Common.Storage;
using Common.Storage.Basic;
using Contract.Common;
using Contract.System.PerformanceModeLib;
using Resolver.Storage.CacheLib;

namespace Resolver.Storage.System.PerformanceModeLib
{
    /// <summary>
    /// Inherits the profile-id-to-mode cache; Add, Delete, Get and Set each catch all exceptions,
    /// log them and return false instead of throwing.
    /// </summary>
    public class PerformanceModeDataResolver : StorageCache<Guid, PerformanceMode>,
        IDataFeatureResolver<PerformanceMode>
    {
        #region Attributes

        private readonly ITextLogger _logger;
        private IServerWriter _writer;
        private ILocalWriter _reader;
        private Utility _util;
        private readonly IConfiguratorManager _manager;
        private readonly IDataProfileResolver _profile;

        #endregion

        #region Constructor

        public PerformanceModeDataResolver(ITextLogger logger, IServerWriter writer, ILocalWriter reader, Utility util,
            IConfiguratorManager manager, IEnumerable<IDataProfileResolver> profiles, IAccounts accounts) : base(logger,
            accounts)
        {
            _logger = logger;
            _writer = writer;
            _reader = reader;
            _util = util;
            _manager = manager;

            // Picks the first injected profile resolver whose Id is 0; if none matches, _profile
            // stays null, which makes Set reject every item and GetProfileId return false.
            _profile = profiles.FirstOrDefault(resolver => resolver.Id == 0);

            Id = 0;
        }

        #endregion

        #region Properties

        public int Id { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Takes the item by ref because a successful default-file read replaces the caller's
        /// object with the loaded one.
        /// </summary>
        public virtual bool Add(ref PerformanceMode item)
        {
            var ret = false;

            try
            {
                if (item != null)
                {
                    if (!string.IsNullOrEmpty(item.Device.Product_ID.ToString()))
                    {
                        // Sets the default if item doesn't exist.
                        var buffer = item;
                        // Captured before the read so the storage path and cache key stay tied to
                        // the caller's profile even when item is swapped for the default-file
                        // contents.
                        var profile = item.Profile;
                        ret = _reader.Read(_util.GetDefaultFilePath(item), ref buffer);

                        if (ret && buffer != null)
                        {
                            item = buffer;
                        }
                        else
                        {
                            // No default on disk, or the read produced nothing: keep the caller's
                            // item but force on-board mode.
                            item.Mode = PerformanceModeType.OnBoard;
                        }

                        if (profile == null || profile.ProfileId.Equals(Guid.Empty))
                        {
                            GetProfileId(ref profile);
                        }

                        // The storage path is built from the item and the resolved profile id,
                        // with the feature id as the entry name; Get, Set and Delete locate the
                        // entry with the same pair.
                        ret = _writer.Write(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()),
                            item.Feature.Id.ToString(), item);

                        if (ret)
                        {
                            // The cache key comes from the resolved local profile, which may differ
                            // from item.Profile when the default file replaced the item.
                            base.Add(profile.ProfileId, item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }

            return ret;
        }

        public virtual bool Delete(PerformanceMode item)
        {
            var ret = false;

            try
            {
                // Unlike Get and Set, Delete never resolves an empty profile id, so it acts on
                // whatever id the item already carries.
                if (item != null && item.Profile != null && item.Device != null)
                {
                    if (!string.IsNullOrEmpty(item.Profile.ProfileId.ToString()) &&
                        !string.IsNullOrEmpty(item.Device.Product_ID.ToString()) && _writer != null)
                    {
                        ret = _writer.Delete(_util.GetFeatureStoragePath(item, item.Profile.ProfileId.ToString()),
                            item.Feature.Id.ToString());

                        if (ret)
                        {
                            // The cache entry is dropped only after storage confirms the delete,
                            // so a failed delete leaves the cached value in place.
                            base.Delete(item.Profile.ProfileId);
                        }

                        return ret;
                    }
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

        public virtual bool Get(ref PerformanceMode item)
        {
            var ret = false;
            try
            {
                if (item != null && item.Device != null)
                {
                    if (!string.IsNullOrEmpty(item.Device.Product_ID.ToString()) && _writer != null)
                    {
                        // The get and set needs to have a default. Hence profile shouldn't be null.
                        var profile = item.Profile;
                        // Binds the device to the profile so it can be restored onto item after
                        // the storage read, which may overwrite item's profile and device.
                        profile.Device = item.Device;
                        if (item.Profile.ProfileId == Guid.Empty)
                        {
                            GetProfileId(ref profile);
                        }

                        // Checks the cache.
                        PerformanceMode performanceMode;
                        // A cache hit returns the cached object itself in place of item, skipping
                        // storage and the profile and device rebinding below.
                        if (base.Get(profile.ProfileId, out performanceMode))
                        {
                            item = performanceMode;
                            return true;
                        }

                        ret = _writer.Read(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()),
                            item.Feature.Id.ToString(), ref item);

                        item.Profile = profile;
                        item.Device = profile.Device;

                        if (!ret)
                        {
                            _logger.Warn(string.Format("Failed to get {0} from storage. Adding default.",
                                item.Feature.Name));
                            // Add may replace item with the default-file contents, so profile and
                            // device are reattached again afterwards.
                            if (Add(ref item))
                            {
                                item.Profile = profile;
                                item.Device = profile.Device;
                                ret = true;
                            }
                            else
                            {
                                _logger.Error(string.Format("Failed to add default profile for {0}.",
                                    item.Feature.Name));
                            }
                        }

                        // Adds / updates the cache.
                        if (ret)
                        {
                            // Keys the cache by item.Profile, which by now is the resolved
                            // profile, so a later Get with the same id hits the cache.
                            base.Add(item.Profile.ProfileId, item);
                        }

                        return ret;
                    }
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

        public virtual bool Set(PerformanceMode item)
        {
            var ret = false;

            try
            {
                if (item != null && item.Device != null)
                {
                    if (!string.IsNullOrEmpty(item.Device.Product_ID.ToString()) && _writer != null &&
                        _profile != null)
                    {
                        var profile = item.Profile;
                        profile.Device = item.Device;
                        if (item.Profile.ProfileId == Guid.Empty)
                        {
                            GetProfileId(ref profile);
                        }

                        ret = _writer.Write(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()),
                            item.Feature.Id.ToString(), item);

                        if (ret)
                        {
                            // Uses base.Set rather than Add to overwrite any existing cached
                            // entry; this runs only when the storage write succeeded.
                            base.Set(item.Profile.ProfileId, item);
                        }

                        return ret;
                    }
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
        /// Copies only ProfileId and Name from the resolver's result into item. Success means a
        /// non-empty Name; an unresolved profile or a null Name yields false. Callers here ignore
        /// the result and continue with whatever id item holds.
        /// </summary>
        private bool GetProfileId(ref Profile item)
        {
            try
            {
                if (_profile == null)
                {
                    return false;
                }

                var itemBuffer = item;
                if (_profile.Get(ref itemBuffer))
                {
                    item.ProfileId = itemBuffer.ProfileId;
                    item.Name = itemBuffer.Name;
                }

                return item.Name.Length > 0;
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));

                return false;
            }
        }

        #endregion
    }
}
