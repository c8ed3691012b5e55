/*
 * Serves web API actions for lighting effects and light pacs, and reapplies the last saved
 * lighting when asked. Effect requests go through ApplyEffect. In basic mode it first adds any
 * connected dedicated peripheral that GetDedicatedDevice finds, then sends a put command through
 * the command factory. Saved effects come from a lighting data resolver chosen per device by
 * product id, falling back to the resolver of Id 0, and profiles come from the profile resolver of
 * Id 0. Basic-mode effects set through Put are also kept per device handle in a static dictionary
 * shared by every instance, guarded by locking on it, and the getbydevicehandle action reads them
 * back. Pac import, export and listing are passed to the light pack manager.
 */
using Common.Configurator;
using Common.DeviceDetection;
using Common.GlobalAppSettingsLib;
using Common.Host;
using Common.Internal;
using Common.LightingLib;
using Common.MappingsLib;
using Common.ProfileLib;
using Common.BrisaRia.Accounts;
using Common.Storage;
using Contract.Common;
using Contract.LedBoxLib;
using Contract.LightingEffectsLib;
using Controller.BaseController;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Web.Http;
using System.Xml.Serialization;
using Contract.TestEffectLib;

namespace Controller.LightingEffectsLib
{
    /// <summary>
    /// Implements the lighting effects manager; effect commands go to the command factory held in
    /// _factory, and devices are looked up by handle through _manager.
    /// </summary>
    public class LightingEffectsController : BaseBasicFeatureController<LightingEffectsCommandFactory>, ILightingEffectsManager
    {
        private readonly IGlobalAppSettings _appSettings;
        /// <summary>
        /// Resolver with Id 0, picked in the constructor with FirstOrDefault, so it is null when no
        /// resolver has that Id; used for pac operations and as the fallback in
        /// GetLightingDataResolver.
        /// </summary>
        private readonly IDataLightingResolver _lightResolver = null;
        private readonly IServerWriter _serverStorage = null;
        private readonly Utility _util = null;
        private readonly IDeviceDetection _deviceDetection = null;
        private readonly IThreadSafeList<ConnectedDevice> _connectedDevices = null;
        /// <summary>
        /// Profile resolver with Id 0; SetLastQuickEffect returns early when it is null.
        /// </summary>
        private readonly IDataProfileResolver _profile = null;
        private readonly IEnumerable<IDataProfileResolver> _profileResolvers = null;
        /// <summary>
        /// All lighting resolvers; GetLightingDataResolver matches their Id against a device's
        /// Product_ID.
        /// </summary>
        private readonly IEnumerable<IDataLightingResolver> _dataResolvers = null;
        private readonly ISystemEvents _sysEvents = null;
        private readonly IFeatureManager _featureManager = null;
        private readonly IMultiRegionSupport _multiRegionSupport = null;
        private readonly ILightPackManager _lightPacManager = null;
        private readonly IAccounts _account;
        private readonly IMappingsChecker _checker;
        private readonly IChromaLightingState _lightingState;
        private readonly ILivePreview _livePreview = null;

        private object _lock = new object();

        /// <summary>
        /// Device definitions searched by GetDedicatedDevice to pair a base peripheral with its
        /// dedicated one.
        /// </summary>
        private IEnumerable<IDeviceInstance> _deviceInstances = null;
        /// <summary>
        /// Static, so every controller instance shares it; maps a device handle to the last
        /// basic-mode effect stored by Put, and each access locks the dictionary itself.
        /// </summary>
        private static IDictionary<long, LightingEffects> _devices = new Dictionary<long, LightingEffects>();
        public LightingEffectsController(
            ITextLogger logger,
            IConfiguratorManager manager,
            IFeatureManager featureManager,
            ICommandFactory<LightingEffectsCommandFactory> factory,
            IServerWriter serverStorage,
            Utility util,
            IDeviceDetection deviceDetection,
            ISystemEvents sysEvents,
            IThreadSafeList<ConnectedDevice> devices,
            IEnumerable<IDataProfileResolver> profileResolvers,
            IEnumerable<IDataLightingResolver> lightResolvers,
            ILightPackManager lightPacManager,
            IGlobalAppSettings appSettings,
            IAccounts account,
            IMultiRegionSupport multiRegionSupport,
            IMappingsChecker checker,
            IChromaLightingState lightingState,
            IEnumerable<IDeviceInstance> deviceInstances,
            ILivePreview livePreview) : base(logger, manager, factory)
        {
            _checker = checker;
            _multiRegionSupport = multiRegionSupport;
            _serverStorage = serverStorage;
            _util = util;
            _deviceDetection = deviceDetection;
            _connectedDevices = devices;
            _profileResolvers = profileResolvers;
            _sysEvents = sysEvents;
            _dataResolvers = lightResolvers;
            // Default (LightingEffects) Light resolver and profile has Id = 0.
            _lightResolver = lightResolvers.FirstOrDefault(resolver => resolver.Id == 0);
            _profile = profileResolvers.FirstOrDefault(resolver => resolver.Id == 0);
            _lightPacManager = lightPacManager;
            _appSettings = appSettings;
            _account = account;
            _featureManager = featureManager;
            _lightingState = lightingState;

            _deviceInstances = deviceInstances;
            _livePreview = livePreview;
        }

        /// <summary>
        /// Does nothing for a null device or when the account check fails. Otherwise the global
        /// studio flag chooses between this device's saved quick effect and the active pac, and the
        /// pac is applied to all connected devices rather than only this one.
        /// </summary>
        public void RefreshLightingEffects(Device device)
        {
            if (device != null)
            {
                // Apply latest Lighting effects for the device
                if (_account.IsLoggedInUser(false))
                {
                    if (!_appSettings.GlobalSetting.IsChromaStudioEnabled)
                    {
                        SetLastQuickEffect(device);
                    }
                    else
                    {
                        SetLastLightPac();
                    }
                }
            }
        }

        /// <summary>
        /// Applies the active pac to the connected devices and returns true only when the pac's put
        /// command succeeds; any exception is logged and yields false.
        /// </summary>
        private bool SetLastLightPac()
        {
            try
            {
                LightingEffects lightingEffect = _lightResolver.GetActiveLightPac();

                if (lightingEffect == null)
                {
                    _logger.Error("Failed to get last lightpac");
                    return false;
                }
                else if (lightingEffect.Version < 1)
                {
                    _logger.Error("lightpac is corrupted.");
                    return false;
                }

                var connectedDevices = _connectedDevices.List.Select(x=>x.Device).ToList();
                var devicesToApplyBlack = new List<Device>();
                // Apply black to the device in the system but not in the Lighting effect
                foreach(var device in connectedDevices)
                {
                    // Check if the device in connectedDevices is apparent in lightingEffect or not
                    if (lightingEffect.Devices.FindIndex(x => x.GetHashCode() == device.GetHashCode()) == -1)
                    {
                        // Only devices that support the lighting effects feature are blanked;
                        // others are left untouched.
                        if (_featureManager.HasFeature(device, Contract.LightingEffectsLib.LightingEffects._id))
                        {
                            devicesToApplyBlack.Add(device);
                        }
                    }
                }

                // Apply black to devices not having lightingEffect
                if (devicesToApplyBlack.Any())
                {
                    // The "none" effect is sent before the pac itself; for example, with three
                    // connected devices and a pac naming one, the other two get it if they have
                    // the feature. A failure here is only logged and does not stop the pac.
                    LightingEffects blackEffect = new LightingEffects()
                    {
                        Effect = "none",
                        Devices = devicesToApplyBlack
                    };
                    var result = _factory.PostCommand<LightingEffects, bool, IFeature>(blackEffect);
                    if (!result.Result)
                    {
                        _logger.Error("Failed to apply Lighting effect on devices not in pac");
                    }
                }

                // The pac goes out as a put command with its own device list, unlike the blanking
                // post above.
                IConfiguratorCommand<LightingEffects, bool> effectResult = _factory.PutCommand<LightingEffects, bool, IFeature>(lightingEffect);
                if (!effectResult.Result)
                {
                    _logger.Error("Failed to apply Lighting pac", lightingEffect.Name);
                    return false;
                }
                _logger.Info("Applied last Lighting pac" + lightingEffect.Name);

                return effectResult.Result;
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return false;
            }
        }

        /// <summary>
        /// This function is used to apply the last Lighting effect 
        /// on the given device.
        /// </summary>
        /// <param name="device">The device</param>
        private void SetLastQuickEffect(Device device)
        {
            // Devices without the lighting effects feature are skipped silently.
            if (!_featureManager.HasFeature(device, Contract.LightingEffectsLib.LightingEffects._id))
                return;

            // The profile is looked up by device; a missing resolver, a failed lookup or an empty
            // ProfileId ends the method before anything is applied.
            Contract.Common.Profile profile = new Contract.Common.Profile() { Device = device };
            // Get the saved Lighting effect (All Lighting effects are applied via Lighting controller.)
            var lightingEffect = new LightingEffects()
            {
                Device = device,
            };

            if (_profile == null || !_profile.Get(ref profile) || profile.ProfileId == Guid.Empty)
            {
                _logger.Error("Failed to get using data _profileResolver");
                return;
            }
            // Narrows the effect to exactly this device and its profile, so the resolver lookup
            // below concerns only them.
            lightingEffect.Devices.Clear();
            lightingEffect.Device = device;
            lightingEffect.Devices.Add(device);
            lightingEffect.Profiles.Add(profile);

            IDataLightingResolver resolver = GetLightingDataResolver(device);
            // Get fills lightingEffect by ref when a saved effect exists. When it doesn't, the
            // unfilled effect is added to the resolver so later lookups find an entry, and that
            // same effect is still applied below.
            bool succ = resolver.Get(ref lightingEffect);
            if (!succ)
            {
                resolver.Add(lightingEffect);
            }

            // As last step, send the Lighting effects to the device(s)
            try
            {
                // ApplyEffect returns null only for a null item or device list, which is not
                // counted as a failure here.
                var result = ApplyEffect(lightingEffect);
                if (result != null && !result.Result)
                {
                    _logger.Error("Failed to apply Lighting for device:", device.Name);
                    return;
                }
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
            }
            _logger.Info("Applied Lighting for device:", device.Name);
        }

        /// <summary>
        /// Export, export-all and import pass their paths straight to the light pack manager and
        /// wrap its result in an OK response; exceptions are not caught here.
        /// </summary>
        [ActionName("export")]
        [HttpGet]
        public IHttpActionResult ExportLightPac(Guid id, string exportPath)
        {
            return Ok(_lightPacManager.ExportLightPac(id, exportPath));
        }

        [ActionName("exportall")]
        [HttpGet]
        public IHttpActionResult ExportAllLightPac(string exportPath)
        {
            return Ok(_lightPacManager.ExportAllLightPac(exportPath));
        }

        [ActionName("import")]
        [HttpGet]
        public IHttpActionResult ImportLightPac(string zipPath)
        {
            return Ok(_lightPacManager.ImportLightPack(zipPath));
        }

        /// <summary>
        /// Lists the pacs held by the default resolver.
        /// </summary>
        [ActionName("getall")]
        public IHttpActionResult GetAll()
        {
            return Ok(_lightResolver.LightPacks);
        }

        [ActionName("getactive")]
        public IHttpActionResult GetActive()
        {
            return Ok(_lightResolver.GetActiveLightPac());
        }

        /// <summary>
        /// This function is used to select either lighting effects or quick effects on all connected devices. 
        /// This function is called from gui:
        ///  - when lighting effect or quick effects is selected
        ///  - when app is initialized and LE or Quick effect is set
        /// This function loops through all connected devices to set the effect.
        /// </summary>
        /// <param name="isApplyLightPac">True:LE; False:quick effect</param>
        [ActionName("setlasteffect")]
        [HttpGet]
        public IHttpActionResult SetLastEffectOnChromaSettingChanged(bool isApplyLightPac)
        {
            // Any exception from either path becomes a 500 response; otherwise the answer is
            // OK(true), even when an apply step only logged a failure.
            try
            {
                LightingEffects lightPac = _lightResolver.GetActiveLightPac();
                // Quick effect scenario
                if (isApplyLightPac == false)
                {
                    // Entries with no Device are skipped, and each device is handled alone, so one
                    // device lacking the feature or a profile does not stop the others.
                    foreach (ConnectedDevice device in _connectedDevices.List)
                    {
                        if (device.Device != null)
                        {
                            SetLastQuickEffect(device.Device);
                        }
                    }
                }
                else
                {
                    SetLastLightPac();
                }
            }
            catch (Exception e)
            {
                return InternalServerError(e);
            }

            return Ok(true);
        }

        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle)
        {
            LightingEffects lightingEffect;
            // Reads what Put stored in basic mode; an unknown handle, including any handle before
            // the first basic Put, gives a 500 with a message.
            lock (_devices)
            {
                if (!_devices.TryGetValue(handle, out lightingEffect))
                    return Content(System.Net.HttpStatusCode.InternalServerError, "invalid device handle");
            }
            return Ok(lightingEffect);
        }

        [ActionName("rename")]
        [HttpPut]
        public IHttpActionResult RenameLightPac(Guid id, string name)
        {
            try
            {
                // A false result from the resolver and an exception both become 500 responses, and
                // the exception is also logged with the method name.
                if (!_lightResolver.RenameLightPac(id, name))
                {
                    return Content(HttpStatusCode.InternalServerError, "Error while renaming light pac");
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return InternalServerError(ex);
            }
            return Ok(true);
        }

        [ActionName("delete")]
        [HttpDelete]
        public IHttpActionResult DeleteLightPac(Guid id)
        {
            try
            {
                // The mappings check runs only after a successful delete, and the null-conditional
                // call tolerates a missing checker.
                if (!_lightResolver.DeleteLightPac(id))
                {
                    return Content(HttpStatusCode.InternalServerError, "Error while deleting light pac");
                }
                else
                {
                    // Check mappings since a Lighting effect is being deleted out from App.
                    _checker?.MappingSettingsUpdated(0);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return InternalServerError(ex);
            }
            return Ok(true);
        }

        [ActionName("deleteall")]
        [HttpDelete]
        public IHttpActionResult DeleteAll()
        {
            try
            {
                // Order matters: the studio flag is switched off first, then every connected
                // device gets its saved quick effect, and only then are the pacs deleted. If
                // switching the flag fails, nothing is deleted; a failed delete also returns 500,
                // though the quick effects were already applied.
                if (_appSettings.SetEnableChromaStudio(false))
                {
                    foreach (var device in _connectedDevices.List.Select(x => x.Device))
                    {
                        SetLastQuickEffect(device);
                    }
                    if (_lightResolver.DeleteAllLightPacs())
                    {
                        // Check mappings since a Lighting effect is being deleted out from App.
                        _checker?.MappingSettingsUpdated(0);
                        return Ok(true);
                    }
                }
                return Content(HttpStatusCode.InternalServerError, "Error while deleting all light pacs");
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return InternalServerError(ex);
            }
        }

        [ActionName("getbydeviceprofile")]
        public IHttpActionResult Post([FromBody] LightingEffects item)
        {
            // Static detection will use this function
            try
            {
                if (item != null)
                {
                    // Only the first device of the item chooses the resolver.
                    Device device = item.Devices[0];
                    if ( device!= null)
                    {
                        IDataLightingResolver resolver = GetLightingDataResolver(device);
                        resolver.Get(ref item);// From static detection, the "previous" Lighting state data is sent back as response.
                    }
                }
                // The item is returned as received when it is null or its first device is null.
                return Ok(item);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return InternalServerError(ex);
            }
        }

        [ActionName("putbyfeature")]
        [HttpPut]
        public IHttpActionResult Put([FromBody] LightingEffects item)
        {
            try
            {
                // The whole request is serialized to XML only to log it.
                XmlSerializer serializer = new XmlSerializer(typeof(LightingEffects));
                StringWriter writer;
                using (writer = new StringWriter())
                {
                    serializer.Serialize(writer, item);
                    _logger.Info("Set LightingEffect: " + writer.GetStringBuilder());
                }
                // The effect is applied before anything is saved, so a failed or null command
                // stores nothing. In basic mode ApplyEffect may also have appended dedicated
                // devices to item.Devices, and these take part in the loop below.
                IConfiguratorCommand<LightingEffects, bool> command = ApplyEffect(item);
                if (command != null && command.Result)
                {
                    // Advanced mode saves the item as a pac; basic mode stores it per device.
                    if ("advanced" == item.Mode)
                    {
                        if (!_lightResolver.SaveLightPac(item))
                        {
                            return Content(HttpStatusCode.InternalServerError, "Error while saving light pac");
                        }
                    }
                    else if ("basic" == item.Mode)
                    {
                        List<Device> deviceList = item.Devices.ToList<Device>();
                        List<Contract.Common.Profile> profileList = item.Profiles.ToList<Contract.Common.Profile>();

                        // Devices and profiles are paired by index. For example, with devices A,
                        // B, C and profiles P0, P1, A and B each get a clone narrowed to one
                        // device and profile and written through their resolver. C keeps item
                        // under its handle and, having no profile at index 2, is neither narrowed
                        // nor written.
                        for (int i = 0; i < deviceList.Count; i++)
                        {
                            Device device = deviceList[i];
                            // Each handle keeps its own copy; the last device takes item itself.
                            LightingEffects deviceItem = i < deviceList.Count - 1 ? item.Clone() : item;
                            lock (_devices)
                            {
                                _devices[device.Handle] = deviceItem;
                            }
                            // Devices beyond the profile count are kept in _devices but not
                            // persisted.
                            if (i < profileList.Count)
                            {
                                Contract.Common.Profile profile = profileList[i];
                                try
                                {
                                    // Narrowing mutates deviceItem, which for the last device is
                                    // item itself, after ApplyEffect has already used the full
                                    // list.
                                    deviceItem.Device = device;
                                    deviceItem.Devices.Clear();
                                    deviceItem.Profiles.Clear();

                                    deviceItem.Devices.Add(device);
                                    deviceItem.Profiles.Add(profile);

                                    // Set writes through the resolver matching this device's
                                    // product. The first failure returns 500 and leaves later
                                    // devices unsaved, while earlier ones stay written.
                                    bool succ = GetLightingDataResolver(device).Set(deviceItem);
                                    if (!succ)
                                        return Content(HttpStatusCode.InternalServerError, "write lighting profile to server failed");
                                }
                                catch (Exception ex)
                                {
                                    _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                                    return InternalServerError(ex);
                                }

                            }
                        }
                    }
                    return Ok(true);
                }

                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
            catch (Exception ex)
            {
                return InternalServerError(ex);
            }
        }

        [ActionName("getnumregions")]
        public IHttpActionResult GetNumRegions(long handle)
        {
            try
            {
                // The device is looked up among connected devices by handle; a handle with no
                // connected match ends in the catch as a 500.
                var conn = _connectedDevices.List.FirstOrDefault(x => x.Device.Handle == handle);
                return Ok(_multiRegionSupport.GetNumRegions(conn.Device));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return InternalServerError(ex);
            }
        }

        [ActionName("getstrips")]
        public IHttpActionResult GetStrips(long handle)
        {
            // GetStrips fills the list by ref; the list starts empty and is returned in whatever
            // state GetStrips leaves it.
            List<LedStrip> strips = new List<LedStrip>();
            try
            {
                var conn = _connectedDevices.List.FirstOrDefault(x => x.Device.Handle == handle);
                _multiRegionSupport.GetStrips(conn.Device, ref strips);
                return Ok(strips);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return InternalServerError(ex);
            }
        }

        [ActionName("puttesteffect")]
        [HttpPut]
        public IHttpActionResult PutTestEffect([FromBody] TestEffect testEffect)
        {
            try
            {
                // Builds a one-device "blink" effect on the requested region and sends it as a
                // post command rather than through ApplyEffect, so no dedicated device is added.
                LightingEffects le = new LightingEffects();
                var device = new Contract.Common.Device(testEffect.Device);
                device.RegionId = testEffect.RegionId;
                le.Devices.Add(device);
                le.Effect = "blink";
                var result = _factory.PostCommand<LightingEffects, bool, IFeature>(le);
                if (result.Result)
                    return Ok(true);
                return Content(HttpStatusCode.InternalServerError, result.Error);
            }
            catch (Exception ex)
            {
                return InternalServerError(ex);
            }
        }

        [ActionName("putconnectdevice")]
        [HttpPut]
        public IHttpActionResult PutConnectDevice(long handle, bool connect)
        {
            bool rtn = false;
            // FindDevice runs outside the try. A null device or a null state is raised as an
            // exception so it shares the catch's logging and 500 response.
            var device = _manager.FindDevice(handle);
            try
            {
                if (device != null)
                {
                    if (_lightingState != null)
                    {
                        rtn = _lightingState.ConnectDevice(connect, device);
                    }
                    else
                        throw new NullReferenceException("Failed to create IChromaLightingState interface.");
                }
                else
                    throw new NullReferenceException("Device instance is null.");

                return Ok(rtn);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return InternalServerError(ex);
            }
        }

        /// <summary>
        /// Picks the resolver whose Id equals the device's Product_ID; a device with no matching
        /// resolver falls back to the default resolver of Id 0.
        /// </summary>
        private IDataLightingResolver GetLightingDataResolver(Device device)
        {
            IDataLightingResolver resolver = _dataResolvers.FirstOrDefault(x => x.Id == device.Product_ID);
            if (resolver == null)
            {
                resolver = _lightResolver; // default "LightingEffectsController" is responsible only for  Chroma peripherals.
            }
            return resolver;
        }

        /// <summary>
        /// Returns the live preview frame for the posted device; exceptions are logged and become
        /// 500.
        /// </summary>
        [ActionName("getframe")]
        [HttpPut]
        public IHttpActionResult GetFrame(Device device)
        {
            try
            {
                List<FramePixel> output = GetListFramePixel(device);
                return Ok(output);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return InternalServerError(ex);
            }
        }

        /// <summary>
        /// This function is used to get the frame (pixel colors) information from a Lighting effect.
        /// FOR STATIC PREVIEW: To show the preview of a Lighting effect in front-end. Such as, when setting an effect, before applying effect, 
        /// front-end requests this information to sort of reprint what the effect is going to look like on hardware device.
        /// FOR LIVE PREVIEW: This function is also used to constantly update the canvas, when a Lighting effect is applied to hardware device, 
        /// front-end requests the frame information periodically to show what's the latest Lighting look.
        /// </summary>
        /// <returns>List of FramePixel instances.</returns>
        public List<FramePixel> GetListFramePixel(Device device)
        {
            // Times the live preview call and logs a warning when it takes over 50 ms; the frame
            // is returned either way.
            Stopwatch sw = Stopwatch.StartNew();
            List<FramePixel> output = _livePreview.GetFrame(device);
            sw.Stop();
            long elapsedMs = sw.ElapsedMilliseconds;
            if (elapsedMs > 50)
                _logger.Warn($"{device.ToString()} get frame takes {elapsedMs} ms");
            return output;
        }

        /// <summary>
        /// Returns null without sending anything when the item or its device list is null;
        /// otherwise the item is sent as a put command, after basic-mode expansion.
        /// </summary>
        private IConfiguratorCommand<LightingEffects, bool> ApplyEffect(LightingEffects item)
        {
            if(item == null || item.Devices == null)
            {
                return null;
            }
            if ("basic" == item.Mode)
            {
                // Support dedicated peripheral
                int deviceCount = item.Devices.Count();
                for(int i = 0; i < deviceCount; i++)
                {
                    var parent = item.Devices[i];
                    var dedicatedDevice = GetDedicatedDevice(parent);
                    // A dedicated device already in the list, compared with ==, is not added
                    // twice.
                    if (dedicatedDevice != null && item.Devices.Find(x => x == dedicatedDevice) == null)
                    {
                        item.Devices.Add(dedicatedDevice);
                    }
                }
            }
            return _factory.PutCommand<LightingEffects, bool, IFeature>(item);
        }

        /// <summary>
        /// Returns the connected partner of a device that has the feature with the fixed id below,
        /// or null when any lookup step finds nothing.
        /// </summary>
        private Device GetDedicatedDevice(Device device)
        {
            if (device == null || _connectedDevices == null || _deviceInstances == null)
                return null;

            //Check if the connected device has dedicate peripheral and if so, set the effect on it.
            if (_featureManager.HasFeature(device, Guid.Parse("C5811328-1532-4F10-8223-B67B43800B73")))
            {
                // The device's own definition is found by matching product id, edition id and
                // name.
                var dev = _deviceInstances.FirstOrDefault(x=>x.Product_ID == device.Product_ID && 
                x.Edition_ID == device.Edition_ID && x.Name == device.Name);
                if (dev == null)
                    return null;
                IDeviceInstance dedicatedDeviceInst = null;
                if (dev.Base_Product_ID == 0)
                {
                    //The connected peripheral could be a "base" peripherals, such as a Headset
                    //Then, find the "dedicated" peripheral which has Base_Product_ID matching pid of this connecte peripheral.
                    dedicatedDeviceInst = _deviceInstances.FirstOrDefault(x=>x.Base_Product_ID == device.Product_ID);
                }
                else
                {
                    //Or, connected peripheral could be a "dedicated" peripheral, and its Base_Product_ID is not 0.
                    //Then, find the "base" peripheral from our device db matching at pid = Base_Product_ID of the connected peripheral
                    dedicatedDeviceInst = _deviceInstances.FirstOrDefault(x => x.Product_ID == dev.Base_Product_ID);
                }
                if (dedicatedDeviceInst == null)
                    return null;
                //Finally, look if the connected devices have the "dedicated" instance with the right pid.
                var dedicatedDevice = _connectedDevices.List.FirstOrDefault(x=>x.Device.Product_ID== dedicatedDeviceInst.Product_ID 
                && x.Device.Edition_ID == dedicatedDeviceInst.Edition_ID && x.Device.Name == dedicatedDeviceInst.Name);
                return (dedicatedDevice != null) ? dedicatedDevice.Device : null;
            }
            //Otherwise, we don't have dedicated for this device
            return null;
        }

        /// <summary>
        /// A null list skips the manager and returns OK(false).
        /// </summary>
        [ActionName("exportmultiple")]
        [HttpPut]
        public IHttpActionResult ExportMultipleLightingPac(List<Guid> lightingPacs, string exportFilePath)
        {
            _logger.Info("LightingEffects: Received exportmultiple command from client.");
            bool ok = false;
            if (lightingPacs != null)
            {
                ok = _lightPacManager.ExportMultipleLightPac(lightingPacs, exportFilePath);
            }
            return Ok(ok);
        }

        [ActionName("getalllightingpac")]
        public IHttpActionResult GetAllLightingPac(string zipPath)
        {
            List<LightingEffects> lightingPacs = new List<LightingEffects>();
            _logger.Info("LightingEffects: Received getalllightingpac command from client.");

            // Reads the pacs found under zipPath through the light pack manager; an exception is
            // logged and becomes a 500.
            try
            {
                lightingPacs = _lightPacManager.GetAllLightingPac(zipPath);
                return Ok(lightingPacs);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return InternalServerError(ex);
            }
        }

        [ActionName("importmultiple")]
        [HttpPut]
        public IHttpActionResult ImportMultipleLightingPac(List<Guid> lightingPacs)
        {
            _logger.Info("LightingEffects: Received importmultiple command from client.");
            bool ok = false;
            // As with exportmultiple, a null list returns OK(false) without calling the manager.
            if (lightingPacs != null)
            {
                ok = _lightPacManager.ImportMultipleLightPac(lightingPacs);
            }
            return Ok(ok);
        }

        [ActionName("getdefaulteffect")]
        public IHttpActionResult GetDefaultEffect(long handle)
        {
            // FindDevice runs outside the try; a null device then throws inside
            // GetLightingDataResolver and ends in the catch as a 500.
            var device = _manager.FindDevice(handle);
            LightingEffects lightingEffect = new LightingEffects();
            try
            {
                IDataLightingResolver resolver = GetLightingDataResolver(device);
                if (resolver == null)
                    throw new NullReferenceException("Device instance is null.");

                return Ok(resolver.GetDefaultEffect(device));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return InternalServerError(ex);
            }
        }
    }
}
