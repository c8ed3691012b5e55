/*
 * Exposes Web API actions to read, apply and persist basic lighting effects per device, and
 * reapplies each device's saved effect when a device connects or user settings load. Applying
 * always goes through the command factory's put command, whose construction sets the effect on the
 * hardware; Put then caches the setting in a static dictionary keyed by device handle and writes
 * it to server storage under its profile. Event subscriptions are made once per process, guarded
 * by a static flag, because instances are created repeatedly. Reapplying reads the profile id from
 * the default profile resolver, loads the stored effect from server storage and runs the same put
 * command.
 */
#region --- Using directives ---

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Xml.Serialization;
using Common.Configurator;
using Common.DeviceDetection;
using Common.Host;
using Common.Internal;
using Common.LightingLib;
using Common.ProfileLib;
using Common.BrisaRia.Accounts;
using Common.Storage;
using Contract.BasicLightingEffectsLib;
using Contract.Common;
using Contract.LightingEffectsLib;
using Controller.BaseController;
using Microsoft.Win32;
using CentralContract = Contract.Central;
using System.Web.Http;

#endregion

namespace Controller.BasicLightingEffectsLib
{
    public class BasicLightingEffectsController : BaseBasicFeatureController<BasicLightingEffectsCommandFactory>
    {
        #region --- Members ---

        /// <summary>
        /// Last setting sent through Put, keyed by device handle and shared by all controller
        /// instances; every access locks on the dictionary itself because requests can run
        /// concurrently. Get only finds handles that Put has stored since the process started.
        /// </summary>
        static IDictionary<long, BasicLightingEffects> _devices = new Dictionary<long, BasicLightingEffects>();
        
        private IDataBasicLightingResolver _lightResolver = null;
        private IServerWriter _serverStorage = null;
        private Utility _util = null;
        private object _lock = new object();
        private IDeviceDetection _deviceDetection = null;
        private IThreadSafeList<ConnectedDevice> _connectedDevices = null;
        private IDataProfileResolver _profile = null;
        private IEnumerable<IDataProfileResolver> _profileResolvers = null;
        private ISystemEvents _sysEvents = null;
        private IFeatureManager _featureManager = null;
        private readonly IAccounts _account = null;
        private IMultiRegionSupport _multiRegionSupport = null;

        /// <summary>
        /// Static so the event subscriptions in the constructor happen once per process rather than
        /// once per controller instance.
        /// </summary>
        private static bool IsLoaded = false;

        #endregion

        #region --- Constructor ---

        public BasicLightingEffectsController(
                        ITextLogger logger,
                        IConfiguratorManager manager,
                        IFeatureManager featureManager,
                        ICommandFactory<BasicLightingEffectsCommandFactory> factory,
                        IServerWriter serverStorage,
                        Utility util,
                        IDeviceDetection deviceDetection,
                        ISystemEvents sysEvents,
                        IThreadSafeList<ConnectedDevice> devices,
                        IEnumerable<IDataProfileResolver> profileResolvers,
                        IDataBasicLightingResolver lightResolver,
                        IMultiRegionSupport multiRegionSupport,
                        IAccounts account)
            : base(logger, manager, factory)
        {
            _serverStorage = serverStorage;
            _util = util;
            _deviceDetection = deviceDetection;
            _connectedDevices = devices;
            _profileResolvers = profileResolvers;
            _sysEvents = sysEvents;
            _lightResolver = lightResolver;

            // The resolver whose Id is 0 serves as the default profile source; if none is
            // registered this stays null and SetLastQuickEffect logs an error instead of applying
            // anything.
            _profile = profileResolvers.FirstOrDefault(resolver => resolver.Id == 0);
            _account = account;
            _featureManager = featureManager;
            _multiRegionSupport = multiRegionSupport;

            // We needed to have this check because this constructor gets called at least twice
            if (!IsLoaded)
            {
                // The handlers are bound to this first instance, so its injected services handle
                // every later event, even after other instances are created.
                _account.OnPreLoadUserSettings += _account_OnPreLoadUserSettings;

                // hook up for device connection
                if (_deviceDetection != null)
                {
                    _deviceDetection.PostDeviceAdded += _deviceDetection_DeviceAdded;
                }

                IsLoaded = true;
            }
        }

        #endregion

        #region --- EventHandlers ---
        void _account_OnPreLoadUserSettings(CentralContract.UserSettingsChangedEnum status)
        {
            // A logout needs no effect, so only other settings changes reapply the saved effects,
            // and only when at least one device is connected.
            if (status.Equals(CentralContract.UserSettingsChangedEnum.LoggedOut)) return;
            if (_connectedDevices.Count > 0)
            {
                ApplyEffectsForFirstTime();
            }

        }
        /// <summary>
        /// If there is a user login and the machine goes to sleep and then gets resumed back we need to reload the profile and reapply it.
        /// </summary>
        /// <param name="powerStatus"></param>
        void _sysEvents_OnPowerStatusChangedEvent(PowerModes powerStatus)
        {
            // Only a Resume while a user is logged in triggers reapplying the saved effect to
            // every connected device.
            if (powerStatus == PowerModes.Resume)
            {
                if (_account.IsLoggedInUser(false))
                {
                    foreach (var device in _connectedDevices.List.Select(x => x.Device))
                    {
                        SetLastQuickEffect(device);
                    }
                }
            }
        }
        /// <summary>
        /// Since there is no event which ocuurs before all hardware and connections are established, we need 
        /// to manually load the profile the first time or whenever we get something new.
        /// </summary>
        void ApplyEffectsForFirstTime()
        {
            foreach (var device in _connectedDevices.List)
            {
                // Entries without a Device are skipped because SetLastQuickEffect uses the device
                // right away.
                if (device.Device != null)
                {
                    SetLastQuickEffect(device.Device);
                }
            }
        }
        /// <summary>
        /// Event happens whenever there is a new device that's connected
        /// A check is then done on the account manager to check if the 
        /// user is signed in before constructing the right profiles and effects
        /// </summary>
        /// <param name="args"></param>
        void _deviceDetection_DeviceAdded(DeviceDetection_EventArgs args)
        {
            // A device added while no user is logged in gets nothing here; the user settings
            // handler later reapplies effects to every device connected by then.
            if (args.Device != null && _account.IsLoggedInUser(false))
            {
                SetLastQuickEffect(args.Device);
            }
        }
        #endregion

        #region --- Methods ---
        private void SetLastQuickEffect(Device device)
        {
            // Devices without the basic lighting feature are ignored silently, so the handlers can
            // call this for every device.
            if (!_featureManager.HasFeature(device, BasicLightingEffects._id))
                return;

            var profile = new Contract.Common.Profile { Device = device };
            var res = new BasicLightingEffects { Device = device };
            // The resolver fills the profile through ref; a missing resolver or a false return
            // ends with an error log and nothing applied.
            if (_profile != null && _profile.Get(ref profile))
            {
                var guidId = profile.ProfileId;
                // An empty profile id leaves no storage location to read from, since the path is
                // built from that id.
                if (guidId != Guid.Empty)
                {
                    // Reads from the path for this feature and profile, keyed by the feature id,
                    // the same place Put writes to; the read may replace res through ref.
                    var readRes = _serverStorage.Read<BasicLightingEffects>(_util.GetFeatureStoragePath(res, guidId.ToString()), res.Feature.Id.ToString(), ref res);
                    if (!readRes)
                    {
                        _logger.Error("Failed to get effect for device:", device.Name);
                        return;
                    }

                    // apply it.
                    try
                    {
                        // The device is set again after the read so the command targets the
                        // connected device rather than whatever the stored copy held.
                        res.Device = device;
                        // Building the command applies the effect; Result only reports whether the
                        // resolver's Set succeeded.
                        var cmd = _factory.PutCommand<BasicLightingEffects, bool, IFeature>(res);
                        if (!cmd.Result)
                        {
                            _logger.Error("Failed to apply Lighting for device:", device.Name);
                            return;
                        }
                    }
                    catch (Exception e)
                    {
                        _logger.Error(e.Message);
                    }
                    _logger.Info("Applied Basic Lighting for device:", device.Name);
                }
                else
                {
                    _logger.Error("Failed to get using data _profileResolver");
                }
            }
            else
            {
                _logger.Error("Failed to get using data _profileResolver");
            }
        }

        #endregion

        #region --- APIs ---

        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle)
        {
            // check if we have the handle for device
            BasicLightingEffects item;
            lock (_devices)
            {
                // A handle unknown to the cache gives a 500 with a message.
                if (!_devices.TryGetValue(handle, out item))
                    return Content(HttpStatusCode.InternalServerError, "invalid device handle");
            }

            return Ok(item);
        }

        [ActionName("getbydeviceprofile")]
        public IHttpActionResult Post([FromBody]BasicLightingEffects item)
        {
            try
            {
                // The resolver fills item through ref, so the response body is the request object
                // completed with resolved values.
                _lightResolver.Get(ref item);
                return Ok(item);
            }
            catch (Exception ex)
            {
                _logger.Error($"{MethodInfo.GetCurrentMethod().Name}: {ex.Message}");
                return InternalServerError(ex);
            }
        }

        [ActionName("putbyfeature")]
        [HttpPut]
        public IHttpActionResult Put([FromBody]BasicLightingEffects item)
        {
            try
            {
                // dump the data
                XmlSerializer serializer = new XmlSerializer(typeof(BasicLightingEffects));
                using (StringWriter writer = new StringWriter())
                {
                    serializer.Serialize(writer, item);
                    _logger.Info("Set BasicLightingEffects: " + writer.GetStringBuilder());
                }

                // apply with command
                var cmd = _factory.PutCommand<BasicLightingEffects, bool, IFeature>(item);
                lock (_devices)
                {
                    // The cache is updated even when applying failed; a null Device throws here
                    // and falls to the outer catch, answering 500.
                    _devices[item.Device.Handle] = item; // cache the lastest copy
                }

                // store to profile
                if (cmd.Result)
                {
                    try
                    {
                        // Persists under the item's own profile id with the feature id as key, the
                        // location SetLastQuickEffect reads back when the device reconnects.
                        var storupdateRes = _serverStorage.Write(
                            _util.GetFeatureStoragePath(item, item.Profile.ProfileId.ToString()),
                            item.Feature.Id.ToString(),
                            item);
                        if (!storupdateRes)
                            return Content(HttpStatusCode.InternalServerError, "write basic lighting profile to server failed");
                    }
                    catch (Exception ex)
                    {
                        _logger.Error($"{MethodInfo.GetCurrentMethod().Name}: {ex.Message}");
                        return InternalServerError(ex);
                    }

                    // return result
                    return Ok(true);
                }

                // cmd.Error holds the command's failure text, such as the one set when the
                // resolver's Set returns false.
                return Content(HttpStatusCode.InternalServerError, cmd.Error);

            }//end try
            catch (Exception ex)
            {
                return InternalServerError(ex);
            }
        }

        [ActionName("getactiveregions")]
        public IHttpActionResult GetActiveRegions(long handle)
        {
            List<uint> list = new List<uint>();
            try
            {
                // FirstOrDefault gives null for an unknown handle; the next line then throws and
                // the catch answers 500.
                ConnectedDevice connectedDevice = _connectedDevices.List.FirstOrDefault(x => x.Device.Handle == handle);
                // The list starts empty and is filled through ref, so a device reporting no
                // regions yields an empty array.
                _multiRegionSupport.GetActiveRegions(connectedDevice.Device, ref list);
                // return result
                return Ok(list);
            }
            catch (Exception ex)
            {
                _logger.Error($"{MethodInfo.GetCurrentMethod().Name}: {ex.Message}");
                return InternalServerError(ex);
            }
        }

        #endregion
    }
}
