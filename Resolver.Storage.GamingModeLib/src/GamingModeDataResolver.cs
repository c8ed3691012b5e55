/*
 * Keeps a device's gaming mode settings for each profile in step across three places: an in-memory
 * cache keyed by profile id, a server-side feature store, and a local default file. Get looks in
 * the cache first and then reads the store; if that read fails, Add seeds the values from the
 * default file, or from Off and zeros, and writes them back. Set and Delete write or remove the
 * stored record, and they change the cache only when that succeeds. When a profile id is empty,
 * the profile resolver for this feature fills it in. A device callback switches the state between
 * On and Off through Get and then Set, and leaves a Blackout state alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Common.Configurator;
using Common.DeviceCallbacks;
using Common.Internal;
using Common.ProfileLib;
using Common.BrisaRia.Accounts;
using Common.Storage;
using Common.Storage.Basic;
using Contract.Common;
using Contract.GamingModeLib;
using Resolver.Storage.CacheLib;

namespace Resolver.Storage.GamingModeLib
{
    public class GamingModeDataResolver : StorageCache<Guid, GamingMode>, IDataFeatureResolver<GamingMode>
    {
        private readonly ITextLogger _logger;

        private IServerWriter _writer;
        private ILocalWriter _reader;
        private Utility _util;
        private readonly IConfiguratorManager _manager;
        private readonly IGameModeCallback _callBack;
        /// <summary>
        /// Holds the profile resolver registered for the gaming-mode feature, or null if there is
        /// none; Set refuses to run and GetProfileId returns false when it is null.
        /// </summary>
        private readonly IDataProfileResolver _profile;

        public GamingModeDataResolver(ITextLogger logger, IServerWriter writer, ILocalWriter reader, Utility util,
                                      IConfiguratorManager manager, IGameModeCallback callback, IEnumerable<IDataProfileResolver> profiles,IAccounts accounts):base(logger,accounts)
        {
            _logger = logger;
            _writer = writer;
            _reader = reader;
            _util = util;
            _manager = manager;
            _callBack = callback;
            // FirstOrDefault takes the first injected profile resolver whose Id matches the
            // gaming-mode feature value and leaves null when none matches.
            _profile = profiles.FirstOrDefault(resolver => resolver.Id.Equals((int)FeatureProfiles.GamingMode));
            Id = (int)FeatureProfiles.GamingMode;
            // The subscription starts at construction, so device state changes reach this instance
            // from then on through Get and Set.
            _callBack.GameModeStateChangedEvent += _callBack_GameModeStateChangedEvent;
        }

        /// <summary>
        /// Maps the device handle to its configurator and builds an item for that device with no
        /// profile id. It reads the current record with Get, which can resolve the profile and
        /// create a default record, and then saves the new state with Set so both storage and cache
        /// change.
        /// </summary>
        public virtual void _callBack_GameModeStateChangedEvent(long handle, bool bOn)
        {
            var device = _manager.FindDevice(handle);
           
            if (device == null)
            {
                _logger.Error("Can't find device configurator.");
                return;
            }

            var gaming = new GamingMode {Device = device};
            if (Get(ref gaming))
            {
                // Only a non-Blackout state is switched to On or Off; Blackout stays as stored.
                if (!gaming.State.Equals(GamingModeState.Blackout))
                {
                    gaming.State = bOn ? GamingModeState.On : GamingModeState.Off;
                    if (!Set(gaming))
                    {
                        _logger.Error("Failed to set new gaming mode value.");
                    }
                }
            }
            else
            {
                _logger.Error("Failed to get gaming mode value.");
            }
        }

        public int Id { get; set; }

        public virtual bool Add(ref GamingMode item)
        {
            var bSuccess = false;

            try
            {
                // Only the device's product id is checked here, so Device must already be set on
                // the item.
                if (item != null && 
                    !string.IsNullOrEmpty(item.Device.Product_ID.ToString()))
                {
                    var gaming = item;
                    var temp = item.Profile;
                    // Reads the local default file for this item; on success, gaming holds the
                    // values to copy into item.
                    bSuccess = _reader.Read(_util.GetDefaultFilePath(item),ref gaming);
                    if (bSuccess && gaming != null)
                    {
                        item.State = gaming.State;
                        item.DisableAltF4State = gaming.DisableAltF4State;
                        item.DisableAltTabState = gaming.DisableAltTabState;
                        item.DisableWindowsKeyState = gaming.DisableWindowsKeyState;
                    }
                    else
                    {
                        // With no usable default record, all three disable flags fall back to 0
                        // and the mode to Off.
                        item.DisableAltF4State = 0;
                        item.DisableAltTabState = 0;
                        item.DisableWindowsKeyState = 0;
                        item.State = GamingModeState.Off;
                    }
                    
                    // if cannot find or no feature record found then set default
                    if (temp == null || temp.ProfileId.Equals(Guid.Empty))
                    {
                        // GetProfileId copies ProfileId and Name from the profile resolver into
                        // temp before the storage path is built.
                        GetProfileId(ref temp);
                    }

                    // thus given feature and profile id make path to server, and id
                    bSuccess =
                        _writer.Write(_util.GetFeatureStoragePath(item, temp.ProfileId.ToString()),
                                      item.Feature.Id.ToString(), item);

                    // The item goes into the cache under its profile id only after the server
                    // write succeeds.
                    if (bSuccess)
                        Add(item.Profile.ProfileId, item);
                }
            }
            catch (Exception err)
            {
                // Exceptions are logged with the method name and returned as false, not rethrown.
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, err.Message));
                return false;
            }

            return bSuccess;
        }

        public virtual bool Delete(GamingMode item)
        {
            var bSuccess = false;
            try
            {
                if (item != null &&
                    item.Profile != null &&
                    !string.IsNullOrEmpty(item.Profile.ProfileId.ToString()) &&
                    item.Device != null &&
                    !string.IsNullOrEmpty(item.Device.Product_ID.ToString()) &&
                    _writer != null)
                {
                    // The stored record is found by the feature path for this profile, with the
                    // feature id as key.
                    bSuccess = _writer.Delete(_util.GetFeatureStoragePath(item,item.Profile.ProfileId.ToString()), item.Feature.Id.ToString());

                    // The cache entry is dropped only after the storage delete succeeds.
                    if (bSuccess)
                        Delete(item.Profile.ProfileId);
                }
                else
                {
                    _logger.Error(string.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
                }
            }
            catch (Exception err)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, err.Message));
                return false;
            }

            return bSuccess;
        }

        public virtual bool Get(ref GamingMode item)
        {
            var bSuccess = false;
            try
            {
                if (item != null &&
                    item.Device != null &&
                    !string.IsNullOrEmpty(item.Device.Product_ID.ToString()) &&
                    _writer != null)
                {
                    var temp = item.Profile;
                    // Giving the profile the item's device lets the profile resolver look up the
                    // matching profile.
                    temp.Device = item.Device;

                    if (item.Profile.ProfileId == Guid.Empty)
                    {
                        GetProfileId(ref temp);
                    }

                    GamingMode tempitem;
                    // On a cache hit, only the state and the three disable flags are copied, so
                    // the caller's item keeps its own device and profile.
                    if (Get(temp.ProfileId, out tempitem))
                    {
                        item.State = tempitem.State;
                        item.DisableAltF4State = tempitem.DisableAltF4State;
                        item.DisableAltTabState = tempitem.DisableAltTabState;
                        item.DisableWindowsKeyState = tempitem.DisableWindowsKeyState;

                        bSuccess = true;
                    }
                    else
                    {
                        // thus given feature and profile id make path to server, and id
                        bSuccess =
                            _writer.Read(_util.GetFeatureStoragePath(item, temp.ProfileId.ToString()),
                                         item.Feature.Id.ToString(), ref item);

                        // Read replaces item with the stored one, so profile and device are
                        // restored from temp before use.
                        item.Profile = temp;
                        item.Device = temp.Device;

                        // if cannot find or no feature record found then set default
                        if (!bSuccess)
                        {
                            _logger.Warn(string.Format("Failed to get {0} from storage. Adding default.",
                                                       item.Feature.Name));

                            // Add seeds the item from the local default file and writes it to
                            // storage; this Get counts as a success only if that write works.
                            if (Add(ref item))
                            {
                                item.Profile = temp;
                                item.Device = temp.Device;
                                bSuccess = true;
                            }
                            else
                            {
                                _logger.Error(string.Format("Failed to add default profile for {0}.",
                                                            item.Feature.Name));
                            }
                        }
                        else
                        {
                            // A successful storage read is cached under the profile id, so the
                            // next Get for it is answered from the cache.
                            Add(item.Profile.ProfileId, item);
                        }
                    }
                }
                else
                {
                    _logger.Error(string.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
                }
            }
            catch (Exception err)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, err.Message));
                return false;
            }



            return bSuccess;
        }

        public virtual bool Set(GamingMode item)
        {
            var bSuccess = false;
            try
            {
                if (item != null &&
                    item.Device != null &&
                    !string.IsNullOrEmpty(item.Device.Product_ID.ToString()) &&
                    _writer != null &&
                    _profile != null)
                {
                    var profile = item.Profile;
                    // Giving the profile the item's device lets the profile resolver find the
                    // right profile id when it is empty.
                    profile.Device = item.Device;

                    // if cannot find or no feature record found then set default
                    if (item.Profile.ProfileId == Guid.Empty)
                    {
                        GetProfileId(ref profile);
                    }

                    // thus given feature and profile id make path to server, and id
                    bSuccess =
                        _writer.Write(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()),
                                      item.Feature.Id.ToString(), item);

                    // The cache entry is replaced only after the server write succeeds.
                    if (bSuccess)
                        Set(item.Profile.ProfileId, item);
                }
                else
                {
                    _logger.Error(string.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
                }
            }
            catch (Exception err)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, err.Message));
                return false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Copies ProfileId and Name from the profile resolver's result into item. It returns
        /// whether item now has a non-empty name, and the callers in this class ignore that value.
        /// </summary>
        private bool GetProfileId(ref Profile item)
        {
            try
            {
                // no profile resolver
                if (_profile == null)
                    return false;

                var profile = item;
                if (_profile.Get(ref profile))
                {
                    item.ProfileId = profile.ProfileId;
                    item.Name = profile.Name;
                }

                // If the resolver lookup fails, the result depends on whatever name item already
                // carried.
                return item.Name.Length > 0;
            }
            catch (Exception err)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, err.Message));
                return false;
            }
        }
    }
}
