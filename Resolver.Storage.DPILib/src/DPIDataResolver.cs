/*
 * Resolves DPI settings per device and profile, with a cache keyed by profile Guid from the
 * StorageCache base in front of server storage. Device callbacks for a DPI change or a stage
 * switch build a DPI value for the matching device and send it through Set, which writes to
 * storage and then updates the cache. Get checks the cache first, then storage, and if the storage
 * read fails it calls Add, which seeds values from a local default file or uses 1800 on both axes.
 * When a profile has an empty id, GetProfileId fills it in from the profile resolver with Id 0
 * before any storage path is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Resolver.Storage.CacheLib;
using Common.Internal;
using Common.Storage;
using Common.Storage.Basic;
using Common.ProfileLib;
using Common.Configurator;
using Common.BrisaRia.Accounts;
using Contract.Common;
using DPI = Contract.DPILib.DPI;
using Common.DeviceCallbacks;
using System.Reflection;
namespace Resolver.Storage.DPILib
{
    public class DPIDataResolver : StorageCache<Guid,DPI>, IDataFeatureResolver<DPI>
    {
        private readonly ITextLogger _logger;
        private IServerWriter _writer;
        private ILocalWriter _reader;
        private Common.Storage.Utility _util;
        /// <summary>
        /// The profile resolver whose Id is 0, or null when none was supplied; when it is null, Set
        /// rejects every item and GetProfileId returns false.
        /// </summary>
        private readonly IDataProfileResolver _profile;
        private readonly IDPICallback _dpiCallback;
        private readonly IConfiguratorManager _manager;

        public DPIDataResolver(ITextLogger logger, IServerWriter writer, ILocalWriter reader, Common.Storage.Utility util, IEnumerable<IDataProfileResolver> profiles, IDPICallback dpiCallback, IConfiguratorManager manager, IAccounts accounts) : base(logger, accounts)
        {
            _logger = logger;
            _writer = writer;
            _reader = reader;
            _util = util;
            // FirstOrDefault yields null rather than throwing when no resolver has Id 0.
            _profile = profiles.FirstOrDefault(resolver => resolver.Id == 0);
            _manager = manager;
            _dpiCallback = dpiCallback;
            // Both handlers are subscribed here, so device callbacks can reach this instance as
            // soon as construction finishes.
            _dpiCallback.DPIChangeEvent += _dpiCallback_DPIChangeEvent;
            _dpiCallback.DPIStageSwitchEvent += _dpiCallback_DPIStageSwitchEvent;
            // Id is fixed at 0, the same id used to pick _profile above.
            Id = 0;
        }

        /// <summary>
        /// Maps the native handle to a known device. If the lookup fails, the event is logged and
        /// dropped; otherwise the reported x and y are persisted through Set.
        /// </summary>
        public virtual void _dpiCallback_DPIStageSwitchEvent(long handle, int index, uint x, uint y)
        {
            var device = _manager.FindDevice(handle);
            if (device == null)
            {
                _logger.Error("_dpiCallback_DPIStageSwitchEvent: Can't find device");
                return;
            }
            // Independent is true only when the axes differ: x=800,y=800 gives false, while
            // x=800,y=1600 gives true.
            var value = new Contract.DPILib.DPI { X = x, Y = y, Independent = (x == y) ? false : true, Device = device }; 
            if (Set(value) == false)
            {
                _logger.Error("_dpiCallback_DPIStageSwitchEvent: Failed to set DPI");
            }
        }

        /// <summary>
        /// Handled the same way as the stage-switch event, for a DPI change that carries no stage
        /// index.
        /// </summary>
        public virtual void _dpiCallback_DPIChangeEvent(long handle, uint x, uint y)
        {
            var device = _manager.FindDevice(handle);
            if (device == null)
            {
                _logger.Error("_dpiCallback_DPIStageSwitchEvent: Can't find device");
                return;
            }
            var value = new Contract.DPILib.DPI { X = x, Y = y, Independent = (x == y) ? false : true, Device = device };
            if (Set(value) == false)
            {
                _logger.Error("_dpiCallback_DPIStageSwitchEvent: Failed to set DPI");
            }
        }

        public int Id
        {
            get; set;
        }

        /// <summary>
        /// Builds default values for item and persists them. Item is passed by ref, so callers such
        /// as Get see the filled-in X, Y and Independent.
        /// </summary>
        public virtual bool Add(ref DPI item)
        {
            var ret = false;
            try
            {
                if (item != null && String.IsNullOrEmpty(item.Device.Product_ID.ToString()) == false)
                {
                    // dpi1000 starts as the same reference as item. Read may reassign it, and the
                    // values are copied back onto item below.
                    var dpi1000 = item;
                    // The profile is captured before the read because it supplies the profile id
                    // for the storage path below.
                    var profileBackup = item.Profile;
                    ret = _reader.Read<DPI>(_util.GetDefaultFilePath<DPI>(item), ref dpi1000);
                    if (ret && dpi1000 != null)
                    {
                        item.Independent = dpi1000.Independent;
                        item.X = dpi1000.X;
                        item.Y = dpi1000.Y;
                    }
                    else
                    {
                        // With no readable default file, both axes fall back to 1800 and
                        // Independent is false.
                        item.Independent = false;
                        item.X = 1800;
                        item.Y = 1800;
                    }

                    if (profileBackup == null || profileBackup.ProfileId.Equals(Guid.Empty))
                    {
                        GetProfileId(ref profileBackup);
                    }
                    // The item is written under the profile's feature path, keyed by the feature
                    // id. The cache is updated only when the write succeeds.
                    ret = _writer.Write(_util.GetFeatureStoragePath<DPI>(item, profileBackup.ProfileId.ToString()), item.Feature.Id.ToString(), item);
                    if (ret)
                    {
                        Add(item.Profile.ProfileId, item);
                    }
                }
                return ret;
            }
            catch (Exception e)
            {
                _logger.Error(String.Format("{0}: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
                return false;
            }
        }

        /// <summary>
        /// Removes the stored entry first, then removes the cache entry keyed by the item's profile
        /// id.
        /// </summary>
        public virtual bool Delete(DPI item)
        {
            var ret = false;
            try
            {
                if (item != null && item.Profile != null && String.IsNullOrEmpty(item.Profile.ProfileId.ToString()) == false && item.Device != null && String.IsNullOrEmpty(item.Device.Product_ID.ToString()) == false && _writer != null)
                {
                    ret = _writer.Delete(_util.GetFeatureStoragePath<DPI>(item, item.Profile.ProfileId.ToString()), item.Feature.Id.ToString());
                    if (ret)
                    {
                        Delete(item.Profile.ProfileId);
                    }
                }
                else
                {
                    // Invalid input is logged and returns false without touching storage or the
                    // cache.
                    _logger.Error($"{System.Reflection.MethodBase.GetCurrentMethod().Name}: Invalid data.");
                }
                return ret;
            }
            catch (Exception e)
            {
                _logger.Error(String.Format("{0}: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
                return false;
            }
        }

        /// <summary>
        /// Lookup order is cache, then storage, then defaults created through Add.
        /// </summary>
        public virtual bool Get(ref DPI item)
        {
            var ret = false;
            try
            {
                if (item != null && item.Device != null && String.IsNullOrEmpty(item.Device.Product_ID.ToString()) == false && _writer != null)
                {
                    var profileBackup = item.Profile;
                    // The device is copied onto the profile before the profile id lookup, which
                    // receives that profile.
                    profileBackup.Device = item.Device;
                    if (item.Profile.ProfileId == Guid.Empty)
                    {
                        GetProfileId(ref profileBackup);
                    }
                    DPI output;
                    // On a cache hit, only Independent, X and Y are copied onto item, and storage
                    // is not read.
                    if (base.Get(profileBackup.ProfileId, out output))
                    {
                        item.Independent = output.Independent;
                        item.X = output.X;
                        item.Y = output.Y;
                        return true;
                    }
                    // Read takes item by ref and may replace it, so the profile and device are
                    // restored right after.
                    ret = _writer.Read<DPI>(_util.GetFeatureStoragePath<DPI>(item, profileBackup.ProfileId.ToString()), item.Feature.Id.ToString(), ref item);
                    item.Profile = profileBackup;
                    item.Device = profileBackup.Device;
                    if (ret == false)
                    {
                        _logger.Warn($"Failed to get {item.Feature.Name} from storage. Adding default.");
                        // Add seeds defaults and may reassign item, so profile and device are set
                        // again when it succeeds.
                        if (Add(ref item))
                        {
                            item.Profile = profileBackup;
                            item.Device = profileBackup.Device;
                            ret = true;
                        }
                        else
                        {
                            _logger.Error($"Failed to add default profile for {item.Feature.Name}.");
                        }
                    }
                    if (ret)
                    {
                        // On success the cache is refreshed, whether the values came from storage
                        // or from the defaults.
                        Add(item.Profile.ProfileId, item);
                    }
                }
                else
                {
                    _logger.Error($"{System.Reflection.MethodBase.GetCurrentMethod().Name}: Invalid data.");
                }
                return ret;
            }
            catch (Exception e)
            {
                _logger.Error(String.Format("{0}: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
                return false;
            }
        }

        public virtual bool Set(DPI item)
        {
            var ret = false;
            try
            {
                // Unlike Get, Set also requires a profile resolver.
                if (item != null && item.Device != null && String.IsNullOrEmpty(item.Device.Product_ID.ToString()) == false && _writer != null && _profile != null)
                {
                    var backupProfile = item.Profile;
                    backupProfile.Device = item.Device;
                    if (item.Profile.ProfileId == Guid.Empty)
                    {
                        GetProfileId(ref backupProfile);
                    }
                    // Storage is written before the cache, so a failed write leaves the cached
                    // value unchanged.
                    ret = _writer.Write<DPI>(_util.GetFeatureStoragePath<DPI>(item, backupProfile.ProfileId.ToString()), item.Feature.Id.ToString(), item);
                    if (ret)
                    {
                        Set(item.Profile.ProfileId, item);
                    }
                }
                else
                {
                    _logger.Error($"{System.Reflection.MethodBase.GetCurrentMethod().Name}: Invalid data.");
                }
                return ret;
            }
            catch (Exception e)
            {
                _logger.Error(String.Format("{0}: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
                return false;
            }
        }

        /// <summary>
        /// Asks the profile resolver for the profile and copies its ProfileId and Name onto item
        /// when the lookup succeeds. Returns true whenever item ends up with a non-empty Name, even
        /// if the lookup failed. Returns false when there is no resolver or an exception is caught.
        /// </summary>
        private bool GetProfileId(ref Profile item)
        {
            try
            {
                if (_profile == null)
                {
                    return false;
                }
                var profile = item;
                if (_profile.Get(ref profile))
                {
                    item.ProfileId = profile.ProfileId;
                    item.Name = profile.Name;
                }
                if (item.Name.Length > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                _logger.Error(String.Format("{0}: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
                return false;
            }
        }
    }
}
