/*
 * Keeps wireless LED brightness and state for each user profile in server-side feature storage,
 * with an in-memory cache keyed by profile id. Get tries the cache first, then the server store.
 * If both miss, it falls back to Add, which takes values from a local default file (or 100 and 1)
 * and writes them to the server. Set and Delete change server storage first and update the cache
 * only when that succeeds. Empty profile ids are filled in through the profile resolver with Id 0.
 * Hardware brightness events read, adjust and write back through Get and Set.
 */
using Common.Configurator;
using Common.DeviceCallbacks;
using Common.Internal;
using Common.ProfileLib;
using Common.BrisaRia.Accounts;
using Common.Storage;
using Common.Storage.Basic;
using Contract.Common;
using Contract.LedBrightnessWirelessLib;
using Resolver.Storage.CacheLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Resolver.Storage.LedBrightnessWirelessLib
{
    /// <summary>
    /// Data Resolver for the wireless LED brightness feature.
    /// </summary>
    public class LedBrightnessWirelessDataResolver : StorageCache<Guid, LedBrightnessWireless>, IDataFeatureResolver<LedBrightnessWireless>
    {
        /// <summary>
        /// Logger object.
        /// </summary>
        private readonly ITextLogger _logger;

        /// <summary>
        /// Server Reader/Writer.
        /// </summary>
        private IServerWriter _writer;

        /// <summary>
        /// Client Reader/Writer.
        /// </summary>
        private ILocalWriter _reader;

        /// <summary>
        /// Storage utility object.
        /// </summary>
        private Utility _util;

        /// <summary>
        /// Data profile resolver.
        /// </summary>
        private readonly IDataProfileResolver _profile;

        /// <summary>
        /// Backlight illumination callback service.
        /// </summary>
        private readonly IBrightnessCallback _brightnessCallback;
        
        /// <summary>
        /// Configurator manager object.
        /// </summary>
        private readonly IConfiguratorManager _manager;

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="logger">Logger object.</param>
        /// <param name="writer">Server reader/writer.</param>
        /// <param name="reader">Client reader/writer.</param>
        /// <param name="util">Storage utility.</param>
        /// <param name="profiles">Data profile resolver.</param>
        public LedBrightnessWirelessDataResolver(ITextLogger logger,
            IServerWriter writer, ILocalWriter reader,
            Utility util,
            IEnumerable<IDataProfileResolver> profiles,
            IBrightnessCallback brightnessCallback,
            IConfiguratorManager manager,
            IAccounts accounts)
            : base(logger, accounts)
        {
            _logger = logger;
            _writer = writer;
            _reader = reader;
            _util = util;
            // might not exist at this moment
            _profile = profiles.FirstOrDefault(resolver => resolver.Id == 0);
            _manager = manager;
            _brightnessCallback = brightnessCallback;

            // The resolver reports Id 0, the same id it uses to pick its profile resolver above.
            Id = 0;
        }

        /// <summary>
        /// Service will be invoked when ever the hardware led brightness changes.
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="delta"></param>
        public virtual void _brightnessCallback_BrightnessChangeEvent(long handle, int delta)
        {
            // The handle from the hardware event is mapped to a configured device; unknown handles
            // are logged and ignored.
            Device device = _manager.FindDevice(handle);

            if (device == null)
            {
                _logger.Error("_brightnessCallback_BrightnessChangeEvent: Can't find device");
                return;
            }

            // A new item carrying only the device is filled by Get from cache or storage, so the
            // delta is applied to the stored brightness, not to a default.
            var item = new LedBrightnessWireless() { Device = device };

            if (Get(ref item))
            {
                // The stored uint is read as int so a negative delta can go below zero before the
                // check. For example, 50 with delta -20 gives 30, which is stored, while 10 with
                // delta -10 gives 0 and is discarded along with negative results.
                int res = (int)item.Brightness;
                res += delta;

                if (res > 0)
                {
                    item.Brightness = (uint)res;
                    if(Set(item))
                    {
                        // The new value is reported back through the callback service only after
                        // Set has persisted it.
                        _brightnessCallback.BrightnessChangeSR(handle, item.Brightness);
                    }
                    else
                    {
                        _logger.Error("_brightnessCallback_BrightnessChangeEvent: Failed to set new led brightness value.");
                    }
                }
                else
                {
                    _logger.Error("_brightnessCallback_BrightnessChangeEvent: Result is negative value. Discarding.");
                }
            }
            else
            {
                _logger.Error("_brightnessCallback_BrightnessChangeEvent: Failed to get active led brightness value.");
            }
        }

        /// <summary>
        /// Resolver identifier.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Add an item.
        /// </summary>
        /// <param name="item">Item to be added.</param>
        /// <returns>True if succeeded, otherwise false.</returns>
        public virtual bool Add(ref LedBrightnessWireless item)
        {
            // Each early exit (null item or empty product id) returns false without logging.
            bool result = false;

            try
            {
                if (item != null)
                {
                    if (!string.IsNullOrEmpty(item.Device.Product_ID.ToString()))
                    {
                        // storageRead starts as the caller's item and is passed by ref, so the
                        // reader may replace it; only its brightness and state are copied back.
                        LedBrightnessWireless storageRead = item;
                        var defaultProfile = item.Profile;

                        // The default file path comes from the item, not from a profile, so this
                        // reads shared defaults rather than per-profile data.
                        result = _reader.Read(_util.GetDefaultFilePath(item), ref storageRead);

                        if (result && storageRead != null)
                        {
                            item.Brightness = storageRead.Brightness;
                            item.State = storageRead.State;
                        }
                        else
                        {
                            // If the default file can't be read, the item gets brightness 100 and
                            // state 1.
                            item.Brightness = 100;
                            item.State = 1;
                        }

                        // A missing profile or an empty id is filled from the current user's
                        // profile; the boolean result of GetProfileId is not checked here.
                        if (defaultProfile == null
                            || defaultProfile.ProfileId.Equals(Guid.Empty))
                        {
                            GetProfileId(ref defaultProfile);
                        }

                        // The record is written under the profile's feature storage path, named by
                        // the feature id, the same location Get and Set use.
                        result = _writer.Write(_util.GetFeatureStoragePath(item, defaultProfile.ProfileId.ToString()), item.Feature.Id.ToString(), item);

                        if (result)
                        {
                            // The cache is filled only after the server write succeeds, so a
                            // failed Add leaves the cache as it was.
                            base.Add(item.Profile.ProfileId, item);
                        }
                    }
                }
            }
#pragma warning disable CS0168
            catch (Exception ex)
#pragma warning restore CS0168
            {
                // Any exception, including a null Device or Profile reached during the steps
                // above, is logged with the method name and turned into false.
                _logger.Error(string.Format("{0}: {1}", ex.Message, MethodBase.GetCurrentMethod().Name));
                return false;
            }

            return result;
        }

        /// <summary>
        /// Deletes an item.
        /// </summary>
        /// <param name="item">Item to be deleted.</param>
        /// <returns>True if succeeded, otherwise false.</returns>
        public virtual bool Delete(LedBrightnessWireless item)
        {
            bool result = false;

            try
            {
                // Every reference used in building the storage path is checked first, so bad input
                // is logged and returns false instead of throwing.
                if (item != null &&
                    item.Profile != null &&
                    !string.IsNullOrEmpty(item.Profile.ProfileId.ToString()) &&
                    item.Device != null &&
                    !string.IsNullOrEmpty(item.Device.Product_ID.ToString()) &&
                    _writer != null)
                {
                    result = _writer.Delete(_util.GetFeatureStoragePath(item, item.Profile.ProfileId.ToString()), item.Feature.Id.ToString());

                    if (result)
                    {
                        // The cache entry for the profile is removed only after the server-side
                        // delete succeeds.
                        base.Delete(item.Profile.ProfileId);
                    }
                }
                else
                {
                    _logger.Error(string.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
                }
            }
#pragma warning disable CS0168
            catch (Exception ex)
#pragma warning restore CS0168
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }

            return result;
        }

        /// <summary>
        /// Get an item.
        /// </summary>
        /// <param name="item">Item to be retrieved.</param>
        /// <returns>True if succeeded, otherwise false.</returns>
        public virtual bool Get(ref LedBrightnessWireless item)
        {
            bool result = false;

            try
            {
                if (item != null &&
                    item.Device != null &&
                    !string.IsNullOrEmpty(item.Device.Product_ID.ToString()) &&
                    _writer != null)
                {
                    var profile = item.Profile;
                    // The device is copied onto the profile before lookup, so the profile resolver
                    // and the storage path both see which device is meant.
                    profile.Device = item.Device;

                    if (item.Profile.ProfileId == Guid.Empty)
                    {
                        GetProfileId(ref profile);
                    }

                    LedBrightnessWireless defaultEntry;

                    // A cache hit copies only brightness and state into the caller's item and
                    // skips storage entirely.
                    if(base.Get(profile.ProfileId, out defaultEntry))
                    {
                        item.Brightness = defaultEntry.Brightness;
                        item.State = defaultEntry.State;
                        result = true;
                    }
                    else
                    {
                        // The read is passed the item by ref and may replace it, so profile and
                        // device are put back on the next lines.
                        result = _writer.Read(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()), item.Feature.Id.ToString(), ref item);

                        item.Profile = profile;
                        item.Device = profile.Device;

                        if (!result)
                        {
                            _logger.Warn(string.Format("Failed to get {0} from storage. Adding default.", item.Feature.Name));

                            // A failed read stores defaults through Add. Add may replace profile
                            // and device, so they are restored again before success is reported.
                            if (Add(ref item))
                            {
                                item.Profile = profile;
                                item.Device = profile.Device;
                                result = true;
                            }
                            else
                            {
                                _logger.Error(string.Format("Failed to add default profile for {0}.", item.Feature.Name));
                            }
                        }

                        if (result)
                        {
                            // The entry is cached under the item's profile id, so the next Get for
                            // that profile is served from memory.
                            base.Add(item.Profile.ProfileId, item);
                        }
                    }
                }
                else
                {
                    _logger.Error(string.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
                }
            }
#pragma warning disable CS0168
            catch (Exception ex)
#pragma warning restore CS0168
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }

            return result;
        }

        /// <summary>
        /// Set an item.
        /// </summary>
        /// <param name="item">Item to be set.</param>
        /// <returns>True if succeeded, otherwise false.</returns>
        public virtual bool Set(LedBrightnessWireless item)
        {
            bool result = false;

            try
            {
                // Unlike Get, Set also requires the profile resolver, so when it is missing every
                // Set fails and logs invalid data.
                if (item != null &&
                    item.Device != null &&
                    !string.IsNullOrEmpty(item.Device.Product_ID.ToString()) &&
                    _writer != null &&
                    _profile != null)
                {
                    var profile = item.Profile;
                    profile.Device = item.Device;

                    if (item.Profile.ProfileId == Guid.Empty)
                    {
                        GetProfileId(ref profile);
                    }

                    // The write goes to the same path and name that Get reads, so a later Get
                    // after a cache miss sees this value.
                    result = _writer.Write(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()), item.Feature.Id.ToString(), item);

                    if (result)
                    {
                        // The cache is updated only when the write succeeds, so a failed Set
                        // leaves the cached value unchanged.
                        base.Set(item.Profile.ProfileId, item);
                    }
                }
                else
                {
                    _logger.Error(string.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
                }
            }
#pragma warning disable CS0168
            catch (Exception ex)
#pragma warning restore CS0168
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }

            return result;
        }

        /// <summary>
        /// Gets current logged in user's profile id.
        /// </summary>
        /// <param name="item">Data profile model.</param>
        /// <returns>True if succeeded, otherwise false.</returns>
        private bool GetProfileId(ref Profile item)
        {
            try
            {
                // Without a profile resolver the profile is left as given, so callers go on with
                // whatever id it already had.
                if (_profile == null)
                {
                    return false;
                }

                // Get profile id.
                var user = item;

                //	Even Desktop profile may not exist at this point.
                if (_profile.Get(ref user))
                {
                    // Only the id and name are copied from the resolved user profile; the other
                    // fields of the caller's profile stay as they were.
                    item.ProfileId = user.ProfileId;
                    item.Name = user.Name;
                }

                // Success is judged by the profile's name after the copy, so a profile that
                // already had a name reports true even when the lookup failed. A null name throws
                // and is caught below.
                return (item.Name.Length > 0) ? true : false;
            }
#pragma warning disable CS0168
            catch (Exception ex)
            {
                // Exceptions are logged and reported as false, which none of the three callers in
                // this class check.
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }
#pragma warning restore CS0168
        }
    }
}
