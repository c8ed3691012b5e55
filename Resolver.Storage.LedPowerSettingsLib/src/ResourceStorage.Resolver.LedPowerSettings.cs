/*
 * Keeps LED power settings per profile by combining three stores: a default file read through the
 * local reader, a per-profile feature file on the server writer, and an in-memory cache keyed by
 * profile Guid that comes from StorageCache. Add copies the display and idle values from the
 * default file onto the item, then writes it. Get checks the cache first, then storage, and calls
 * Add to create defaults when storage has nothing. Set and Delete change storage first and update
 * the cache only when that succeeds. An empty profile Id is filled in through the profile resolver
 * whose Id is 0, and the package registers a single shared instance of the class.
 */
using Common.Internal;
using Common.ProfileLib;
using Common.BrisaRia.Accounts;
using Common.Storage;
using Common.Storage.Basic;
using Contract.Common;
using Contract.LedPowerSettingsLib;
using Resolver.Storage.CacheLib;
using SimpleInjector;
using SimpleInjector.Advanced;
using SimpleInjector.Packaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Resolver.Storage.LedPowerSettingsLib
{
    /// <summary>
    /// The base cache is keyed by profile Guid, so each profile holds at most one cached
    /// LedPowerSettings.
    /// </summary>
    public class LedPowerSettingsDataResolver : StorageCache<Guid, LedPowerSettings>, IDataFeatureResolver<LedPowerSettings>
    {
        public LedPowerSettingsDataResolver(
            ITextLogger logger,
            IServerWriter writer,
            ILocalWriter reader,
            Utility util,
            IEnumerable<IDataProfileResolver> profiles,
            IAccounts accounts)
            : base(logger, accounts)
        {
            _logger = logger;
            _writer = writer;
            _reader = reader;
            _util = util;
            // Takes the first profile resolver whose Id is 0, or null if there is none; with null,
            // GetProfileId returns false and Set logs "Invalid data".
            _profile = profiles.FirstOrDefault(resolver => resolver.Id == 0);

            Id = 0;
        }

        public int Id { get; set; }

        public virtual bool Add(
            ref LedPowerSettings item)
        {
            bool result = false;

            try
            {
                // A null item or an empty product Id string returns false without logging.
                if (null == item || string.IsNullOrEmpty(item.Device.Product_ID.ToString()))
                {
                    return result;
                }

                // tempObject starts as the same reference as item, and the reader may replace it
                // or set it to null through the ref parameter.
                LedPowerSettings tempObject = item;
                Profile profile = item.Profile;

                // The display state, idle state and idle value come from the default file; if the
                // reader leaves tempObject null, all three are set to 0.
                result = _reader.Read(_util.GetDefaultFilePath(item),
                    ref tempObject);
                if (null != tempObject)
                {
                    item.DisplayState = tempObject.DisplayState;
                    item.IdleState = tempObject.IdleState;
                    item.IdleStateValue = tempObject.IdleStateValue;
                }
                else
                {
                    item.DisplayState = 0;
                    item.IdleState = 0;
                    item.IdleStateValue = 0;
                }

                // A missing profile or an empty Guid is resolved through the profile resolver
                // before the storage path is built from it.
                if (null == profile || Guid.Empty.Equals(profile.ProfileId))
                {
                    GetProfileId(ref profile);
                }

                // The path depends on the item and the profile Id, and the entry name is the
                // feature Id, so each feature is stored once per profile.
                result = _writer.Write(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()),
                    item.Feature.Id.ToString(),
                    item);
                if (result)
                {
                    // The cache entry is added only after the write succeeds.
                    base.Add(item.Profile.ProfileId, item);
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e.Message));
                return false;
            }

            return result;
        }

        public virtual bool Delete(
            LedPowerSettings item)
        {
            bool result = false;

            try
            {
                // Any failed check logs "Invalid data" and returns false without touching storage
                // or the cache.
                if (null != item
                    && null != item.Profile
                    && !String.IsNullOrEmpty(item.Profile.ProfileId.ToString())
                    && null != item.Device
                    && !String.IsNullOrEmpty(item.Device.Product_ID.ToString())
                    && null != _writer)
                {
                    result = _writer.Delete(_util.GetFeatureStoragePath(item, item.Profile.ProfileId.ToString()),
                        item.Feature.Id.ToString());
                    if (result)
                    {
                        // The cache entry is removed only when the storage delete reports success.
                        base.Delete(item.Profile.ProfileId);
                    }
                }
                else
                {
                    _logger.Error(string.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e.Message));
                return false;
            }

            return result;
        }

        public virtual bool Get(
            ref LedPowerSettings item)
        {
            bool result = false;

            try
            {
                if (null != item
                    && null != item.Device
                    && !String.IsNullOrEmpty(item.Device.Product_ID.ToString())
                    && null != _writer)
                {
                    var profile = item.Profile;
                    // Setting Device on the profile lets the profile resolver look up the matching
                    // profile when the Id must be resolved.
                    profile.Device = item.Device;

                    if (item.Profile.ProfileId == Guid.Empty)
                    {
                        GetProfileId(ref profile);
                    }

                    LedPowerSettings tempObject;
                    // On a cache hit, only the three state fields are copied onto the caller's
                    // item, and storage is not read.
                    if (base.Get(profile.ProfileId,
                        out tempObject))
                    {
                        item.DisplayState = tempObject.DisplayState;
                        item.IdleState = tempObject.IdleState;
                        item.IdleStateValue = tempObject.IdleStateValue;
                        return true;
                    }

                    // Read takes item by ref and may replace it, so Profile and Device are put
                    // back afterwards to keep the resolved profile.
                    result = _writer.Read(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()),
                        item.Feature.Id.ToString(),
                        ref item);

                    item.Profile = profile;
                    item.Device = profile.Device;

                    if (!result)
                    {
                        _logger.Warn(string.Format("Failed to get {0} from storage. Adding default.",
                            item.Feature.Name));
                        // When storage has no entry, Add builds defaults from the default file and
                        // writes them; if Add fails, the method returns false and nothing is
                        // cached.
                        if (Add(ref item))
                        {
                            item.Profile = profile;
                            item.Device = profile.Device;
                            result = true;
                        }
                        else
                        {
                            _logger.Error(string.Format("Failed to add default profile for {0}.",
                                item.Feature.Name));
                        }
                    }

                    if (!result)
                    {
                        return result;
                    }

                    // The cache is filled after either a storage read or a successful default add,
                    // so the next Get for this profile is answered from the cache.
                    base.Add(item.Profile.ProfileId, item);
                }
                else
                {
                    _logger.Error(string.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e.Message));
                return false;
            }

            return result;
        }

        public virtual bool Set(
            LedPowerSettings item)
        {
            bool result = false;

            try
            {
                // Unlike Get and Delete, Set also requires a profile resolver.
                if (null != item
                    && null != item.Device
                    && !String.IsNullOrEmpty(item.Device.Product_ID.ToString())
                    && null != _writer
                    && null != _profile)
                {
                    var profile = item.Profile;
                    profile.Device = item.Device;

                    if (item.Profile.ProfileId == Guid.Empty)
                    {
                        GetProfileId(ref profile);
                    }

                    result = _writer.Write(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()),
                        item.Feature.Id.ToString(),
                        item);
                    if (result)
                    {
                        // The cache is updated only after the storage write succeeds, which keeps
                        // it in line with what was written.
                        base.Set(item.Profile.ProfileId, item);
                    }
                }
                else
                {
                    _logger.Error(string.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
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
        /// Asks the profile resolver to fill in the profile and copies its Id and Name onto the
        /// caller's object; success means the name is not empty afterwards, so a profile that
        /// already had a name counts as success even when the lookup fails.
        /// </summary>
        private bool GetProfileId(
            ref Profile item)
        {
            try
            {
                if (null == _profile)
                {
                    return false;
                }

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
                _logger.Error(string.Format("{0}: {1}",
                    MethodBase.GetCurrentMethod().Name,
                    e.Message));
                return false;
            }
        }

        private readonly ITextLogger _logger;
        private IServerWriter _writer;
        private ILocalWriter _reader;
        private Utility _util;
        /// <summary>
        /// Set once in the constructor and may be null when no resolver with Id 0 was supplied.
        /// </summary>
        readonly IDataProfileResolver _profile;
    }

    public class LedPowerSettingsDataResolverPackage : IPackage
    {
        public void RegisterServices(
            Container container)
        {
            // AppendToCollection adds this resolver next to other IDataFeatureResolver
            // registrations, and the singleton lifestyle means every consumer shares one cache.
            container.AppendToCollection(
                typeof(IDataFeatureResolver<LedPowerSettings>),
                Lifestyle.Singleton.CreateRegistration<LedPowerSettingsDataResolver>(container));
        }
    }
}
