/*
 * Stores snipe mode feature settings per profile in server storage and mirrors them in an
 * in-memory cache keyed by profile id, inherited from StorageCache. Get checks the cache first and
 * then storage. When storage has no entry, Get falls back to Add, which takes the state from a
 * default file read through the local reader (or On if that read fails) and writes the result to
 * storage. Set and Delete change storage first and update the cache only if that succeeds. A
 * profile with an empty id gets its id from the profile resolver whose Id is 0. Add, Get, Set and
 * Delete catch exceptions, log them with the method name and return false.
 */
using Common.Configurator;
using Common.Internal;
using Common.ProfileLib;
using Common.BrisaRia.Accounts;
using Common.Storage;
using Common.Storage.Basic;
using Contract.Common;
using Contract.System.SnipeModeLib;
using Resolver.Storage.CacheLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Resolver.Storage.System.SnipeModeLib
{
    public class SnipeModeDataResolver : StorageCache<Guid, SnipeMode>, IDataFeatureResolver<SnipeMode>
    {
        private readonly ITextLogger _logger;

        private readonly IConfiguratorManager _manager;

        /// <summary>
        /// Used only to read the default-settings file in Add, despite its type name.
        /// </summary>
        private ILocalWriter _reader;

        /// <summary>
        /// Profile resolver with Id 0, or null if none was supplied; when null, Set always fails
        /// its validity check and GetProfileId returns false.
        /// </summary>
        private readonly IDataProfileResolver _profile;

        private Utility _util;

        /// <summary>
        /// Server-side store holding one entry per feature id under a profile-specific path.
        /// </summary>
        private IServerWriter _writer;

        public SnipeModeDataResolver(ITextLogger logger, IServerWriter writer,
            ILocalWriter reader, Utility util, IConfiguratorManager manager,
            IEnumerable<IDataProfileResolver> profiles, IAccounts accounts) : base(logger, accounts)
        {
            _logger = logger;
            _writer = writer;
            _reader = reader;
            _util = util;
            _manager = manager;
            // FirstOrDefault yields null rather than throwing when no resolver has Id 0.
            _profile = profiles.FirstOrDefault(resolver => resolver.Id == 0);
            Id = 0;
        }

        public int Id { get; set; }

        public virtual bool Add(ref SnipeMode item)
        {
            var flag = false;
            try
            {
                if (item != null)
                    if (!string.IsNullOrEmpty(item.Device.Product_ID.ToString()))
                    {
                        var item2 = item;
                        var profile = item.Profile;
                        // item2 starts as the same reference as item, and Read may replace it;
                        // only its State is taken, so other fields of item are left as they are.
                        flag = _reader.Read(_util.GetDefaultFilePath(item), ref item2);
                        if (flag && item2 != null)
                            item.State = item2.State;
                        else
                            item.State = SnipeModeState.On;

                        // GetProfileId writes the resolved id into the same Profile object that
                        // item.Profile references, so item.Profile.ProfileId on the cache line
                        // below sees the new id.
                        if (profile is null || profile.ProfileId.Equals(Guid.Empty)) GetProfileId(ref profile);
                        flag = _writer.Write(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()),
                            item.Feature.Id.ToString(), item);
                        // The cache is filled only after a successful write, so it never holds an
                        // entry that storage refused.
                        if (flag) base.Add(item.Profile.ProfileId, item);
                    }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }

            return flag;
        }

        public virtual bool Delete(SnipeMode item)
        {
            var flag = false;
            try
            {
                if (item != null && item.Profile != null)
                    if (!string.IsNullOrEmpty(item.Profile.ProfileId.ToString()) && item.Device != null)
                        if (!string.IsNullOrEmpty(item.Device.Product_ID.ToString()) && _writer is object)
                        {
                            // The entry is removed by the same path and feature-id key that Set
                            // and Add write, so all three stay consistent.
                            flag = _writer.Delete(
                                _util.GetFeatureStoragePath(item, item.Profile.ProfileId.ToString()),
                                item.Feature.Id.ToString());
                            // The cache entry is keyed by profile id alone, so this removes
                            // whatever snipe mode the cache held for that profile.
                            if (flag) base.Delete(item.Profile.ProfileId);
                            return flag;
                        }

                _logger.Error(string.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }

            return flag;
        }

        public virtual bool Get(ref SnipeMode item)
        {
            var flag = false;
            try
            {
                if (item != null && item.Device != null)
                    if (!string.IsNullOrEmpty(item.Device.Product_ID.ToString()) && _writer is object)
                    {
                        var profile = item.Profile;
                        // This writes to item.Profile itself, because profile is the same object;
                        // it assumes item.Profile is not null.
                        profile.Device = item.Device;
                        if (item.Profile.ProfileId == Guid.Empty) GetProfileId(ref profile);
                        SnipeMode value;
                        // On a cache hit only State and Scaling are copied into the caller's
                        // object; its other fields stay as passed in.
                        if (base.Get(profile.ProfileId, out value))
                        {
                            item.State = value.State;
                            item.Scaling = value.Scaling;
                            flag = true;
                        }
                        else
                        {
                            // Read may replace item with the stored object, which is why Profile
                            // and Device are restored from the local profile right afterwards.
                            flag = _writer.Read(
                                _util.GetFeatureStoragePath(item, profile.ProfileId.ToString()),
                                item.Feature.Id.ToString(), ref item);
                            item.Profile = profile;
                            item.Device = profile.Device;
                            if (!flag)
                            {
                                _logger.Warn(string.Format("Failed to get {0} from storage. Adding default.",
                                    item.Feature.Name));
                                // Add seeds the state from the default file (or On) and persists
                                // it, so a missing entry yields a stored default rather than a
                                // failure.
                                if (Add(ref item))
                                {
                                    item.Profile = profile;
                                    item.Device = profile.Device;
                                    flag = true;
                                }
                                else
                                {
                                    _logger.Error(string.Format("Failed to add default profile for {0}.",
                                        item.Feature.Name));
                                }
                            }

                            // Add has already cached a newly created default, so this call is
                            // reached a second time for that same key.
                            if (flag) base.Add(item.Profile.ProfileId, item);
                        }

                        return flag;
                    }

                _logger.Error(string.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }

            return flag;
        }

        public virtual bool Set(SnipeMode item)
        {
            var flag = false;
            try
            {
                if (item != null && item.Device != null)
                    if (!string.IsNullOrEmpty(item.Device.Product_ID.ToString()) && _writer is object &&
                        _profile is object)
                    {
                        var profile = item.Profile;
                        profile.Device = item.Device;
                        if (item.Profile.ProfileId == Guid.Empty) GetProfileId(ref profile);
                        flag = _writer.Write(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()),
                            item.Feature.Id.ToString(), item);
                        // Set rather than Add replaces any cached value for this profile.
                        if (flag) base.Set(item.Profile.ProfileId, item);
                        return flag;
                    }

                _logger.Error(string.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }

            return flag;
        }

        private bool GetProfileId(ref Profile item)
        {
            try
            {
                if (_profile is null) return false;
                var item2 = item;
                // The resolver fills a copy of the reference, so only ProfileId and Name are
                // copied back onto the caller's object; other fields it may have changed are
                // ignored.
                if (_profile.Get(ref item2))
                {
                    item.ProfileId = item2.ProfileId;
                    item.Name = item2.Name;
                }

                // Success means a non-empty Name, but every caller here ignores this result and
                // uses whatever ProfileId ends up on the profile.
                return item.Name.Length > 0;
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }
        }
    }
}
