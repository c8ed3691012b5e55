/*
 * Keeps an in-memory map from device handle to a CalibrationInfo_Zentevik pair: a
 * SensorCalibration (surfaces, active surface, state) and a ZentevikCalibration (shared preset
 * sensor data plus per-surface custom data). Entries are loaded when a device is added while a
 * user is logged in, or for all connected devices before user settings load, and removed when the
 * device goes away. Loading reads both records from the device's calibrations file under the two
 * keys in CalibrationInfo_Zentevik, falling back to a local default file for the
 * SensorCalibration. Public methods find the entry by handle, change it, store it back under _lock
 * and write the affected record or records, returning false for unknown handles. A Stopped
 * calibration status clears the shared preset sensor data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Common.ZentevikSensorCalibrationDataLib;
using Common.SensorCalibrationLib;

using Common.Internal;
using Common.Storage;
using Common.Storage.Basic;
using Common.Configurator;
using Common.BrisaRia.Accounts;
using Common.DeviceDetection;
using Common.DeviceCallbacks;

using Contract.Common;
using Contract.SensorCalibrationLib;

namespace Resolver.Storage.SensorCalibration_ZentevikLib
{
    /// <summary>
    /// Holds one CalibrationInfo_Zentevik per connected device handle, and each mutating call
    /// writes the changed part back through the server writer.
    /// </summary>
    public partial class SensorCalibrationResolver_Zentevik : 
        IDataSensorCalibrationResolver_Zentevik<ZentevikCalibrationData, ZentevikCalibration>,
        ISensorCalibrationResolver,
        IFeatureResolver<SensorCalibration>
    {
        private readonly Common.Internal.ITextLogger _logger;
        private readonly Utility _util;
        private readonly ILocalWriter _local;
        private readonly IServerWriter _server;
        private readonly IDeviceDetection _deviceDetector;
        private readonly IFeatureManager _manager;
        private readonly IAccounts _account;
        private readonly IThreadSafeList<ConnectedDevice> _devices;
        private readonly ISensorCalibrationCallback _sensorCallback;
        /// <summary>
        /// Keyed by Device.Handle. An entry exists only after LoadCalibration succeeded for a
        /// device that has both features, and the public methods return false for any handle that
        /// is missing.
        /// </summary>
        private Dictionary<long, CalibrationInfo_Zentevik> _calibrations;
        /// <summary>
        /// One default ZentevikSensorData used as the "no preset data" marker: the stop handler
        /// assigns this instance, and AddSurface compares preset data against it with Equals.
        /// </summary>
        private readonly ZentevikSensorData _emptySensorData;
        /// <summary>
        /// Taken around each assignment into, or removal from, _calibrations.
        /// </summary>
        private object _lock = new object();

        public SensorCalibrationResolver_Zentevik(
            ITextLogger logger,
            Utility util,
            IDeviceDetection detector,
            IServerWriter server,
            ILocalWriter local,
            IThreadSafeList<ConnectedDevice> devices,
            IFeatureManager manager,
            IAccounts account,
            ISensorCalibrationCallback sensorCallback)
        {
            _logger = logger;
            _util = util;
            _deviceDetector = detector;
            _server = server;
            _local = local;
            _manager = manager;
            _calibrations = new Dictionary<long, CalibrationInfo_Zentevik>();
            _emptySensorData = new ZentevikSensorData();

            _devices = devices;
            _sensorCallback = sensorCallback;
            Id = 0;

            _account = account;
            // Reloads the calibration of every connected device before user settings are loaded.
            _account.OnPreLoadUserSettings += new OnUserSettingsChangedDelegate(_account_OnPreLoadUserSettings);

            // With no detector, entries are created only by the pre-load handler and never removed
            // by device removal.
            if (_deviceDetector != null)
            {
                _deviceDetector.DeviceAdded += new OnDeviceAdded(_deviceDetector_DeviceAdded);
                _deviceDetector.DeviceRemoved += new OnDeviceRemoved(_deviceDetector_DeviceRemoved);
            }

            _sensorCallback.CalibrationStatusChangeEvent += 
                new OnCalibrationStatusChange(_sensorCallback_CalibrationStatusChangeEvent);
        }

        /// <summary>
        /// Reacts only to Stopped, and only for a handle that is still in the connected list and
        /// has a loaded entry. Just the shared preset data is reset; custom per-surface data and
        /// the surfaces' IsCalibrated flags stay, and only the ZENTEVIK_DATA record is written.
        /// </summary>
        private void _sensorCallback_CalibrationStatusChangeEvent(long handle, CalibrationStatus status, object data)
        {
            if (status != CalibrationStatus.Stopped)
            {
                return;
            }

            ConnectedDevice device = _devices.List.FirstOrDefault(x => x.Device.Handle == handle);
            if (device == null)
            {
                return;
            }

            if (!_calibrations.ContainsKey(handle))
            {
                return;
            }

            // On stop calibrate command, reset the preset calibration data
            CalibrationInfo_Zentevik info = _calibrations[handle];
            info.ZentevikCalibration.PresetCalibrationData = _emptySensorData;

            string path = _util.GetCalibrationsFilePath(device.Device);
            lock (_lock)
            {
                _calibrations[handle] = info;
            }

            // A failed write is only logged, so the cache and the file can differ until the next
            // successful write.
            if (!_server.Write(path, CalibrationInfo_Zentevik.ZENTEVIK_DATA, info.ZentevikCalibration))
            {
                _logger.Error("Failed to write ZENTEVIK DATA.");
            }
        }

        /// <summary>
        /// Because LoadCalibration assigns by handle, this replaces existing entries with freshly
        /// read ones rather than adding duplicates.
        /// </summary>
        private void _account_OnPreLoadUserSettings(Contract.Central.UserSettingsChangedEnum status)
        {
            foreach (ConnectedDevice device in _devices.List)
            {
                LoadCalibration(device.Device);
            }
        }
      
        /// <summary>
        /// A device added before login gets no entry here; it is picked up later when the pre-load
        /// handler reloads all connected devices.
        /// </summary>
        void _deviceDetector_DeviceAdded(DeviceDetection_EventArgs args)
        {
            if (_account.IsLoggedInUser(false))
            {
                LoadCalibration(args.Device);
            }
            else
            {
                _logger.Error("SensorCalibrationResolver_Zentevik: User not yet logged-in.");
            }
        }

        void _deviceDetector_DeviceRemoved(DeviceDetection_EventArgs args)
        {
            UnloadCalibration(args.Device);
        }

        /// <summary>
        /// On a successful server read, replaces item with the object read and sets its Device to
        /// the given device. Returns false without touching item when the writer or map is missing,
        /// when the read fails, or when an exception is thrown (logged).
        /// </summary>
        private bool ReadSensorCalibration(
            string path, 
            Device device,
            ref SensorCalibration item)
        {
            try
            {
                if (_server == null ||
                    _calibrations == null)
                {
                    return false;
                }

                SensorCalibration calibration = new SensorCalibration();

                if (_server.Read(path, CalibrationInfo_Zentevik.SENSORCAL_ZENTEVIK, ref calibration))
                {
                    if (item.Device == null)
                    {
                        item = calibration;
                        item.Device = device;
                    }
                    else
                    {
                        item = calibration;
                        item.Device = device;
                    }

                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodInfo.GetCurrentMethod().Name, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Always returns an object: an empty ZentevikCalibration when the read fails or throws, so
        /// callers never see null.
        /// </summary>
        private ZentevikCalibration ReadSensorData(string path, Device device)
        {
            // Created before the try, so every exit path, including the catch, returns this object
            // or the one the read filled.
            ZentevikCalibration data = new ZentevikCalibration();

            try
            {
                if (_server == null ||
                    _calibrations == null)
                {
                    return data;
                }

                if (_server.Read(path, CalibrationInfo_Zentevik.ZENTEVIK_DATA, ref data))
                {
                    // Device is set only on success; on failure the returned default object keeps
                    // whatever Device its constructor gave it.
                    data.Device = device;
                    return data;
                }

                return data;
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodInfo.GetCurrentMethod().Name, ex.Message));
                return data;
            }
        }

        /// <summary>
        /// Needs both feature ids on the device and a non-empty calibrations path, otherwise
        /// nothing is stored. Any exception is logged, and the previous entry for the handle, if
        /// any, is left in place.
        /// </summary>
        private void LoadCalibration(Device device)
        {
            if (device == null)
            {
                return;
            }

            // Zentevik_Device will have SensorCalibration and Zentevik_Data
            if (!_manager.HasFeature(device, SensorCalibration._id) ||
                !_manager.HasFeature(device, ZentevikCalibration._id))
            {
                return;
            }

            string path = _util.GetCalibrationsFilePath(device);
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            try
            {
                SensorCalibration calibration = new SensorCalibration();
                calibration.Device = device;

                // Computed from a calibration whose Device is already set, before any read
                // replaces the object.
                string defaultPath = _util.GetDefaultFilePath(calibration);

                // Get the sensor calibration default file path
                if (!ReadSensorCalibration(path, device, ref calibration) && 
                    !_local.Read(defaultPath, ref calibration))
                {
                    _logger.Warn("Failed to create default sensor calibration file. Feature might be unsupported.");
                    return;
                }

                // ReadSensorData does not return null, so the store below depends only on
                // calibration being non-null.
                ZentevikCalibration data = ReadSensorData(path, device);
                if (calibration != null && data != null)
                {
                    CalibrationInfo_Zentevik info = new CalibrationInfo_Zentevik();

                    info.ZentevikCalibration = data;
                    info.SensorCalibration = calibration;

                    // This locks on _lock, as the other writers do, so they exclude each other.
                    lock (_lock)
                    {
                        // Assigning by handle replaces any earlier entry for the same device.
                        _calibrations[device.Handle] = info;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        private void UnloadCalibration(Device device)
        {
            try
            {
                if (device == null ||
                    _calibrations == null)
                {
                    return;
                }

                lock (_lock)
                {
                    // Remove does nothing for a handle that was never loaded, so repeated removals
                    // are harmless.
                    _calibrations.Remove(device.Handle);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        public int Id { get; set; }

        /// <summary>
        /// Applies new sensor data to the active surface, which is found by ActiveSurfaceGuid (set
        /// by StartCalibration). For a preset surface (SurfaceID &gt; 0), the data becomes the one
        /// shared preset value and every preset surface is marked calibrated. For a Custom surface,
        /// only the entry with that surface's GUID is updated or appended. Example: surfaces A(1),
        /// B(2), C(Custom) with A active → preset data set and A and B marked, C untouched. With no
        /// active surface or any other SurfaceID, nothing is written and false is returned.
        /// </summary>
        public virtual bool SetSensorCalibration(
            Device device,
            uint liftOff, // Zentevik not support LOD
            ZentevikCalibrationData data)
        {
            bool ret = false;

            if (_calibrations.ContainsKey(device.Handle))
            {
                CalibrationInfo_Zentevik info = _calibrations[device.Handle];

                int activeIndex = info.SensorCalibration.Surfaces.FindIndex(c => c.Id.Equals(info.SensorCalibration.ActiveSurfaceGuid));
                if (activeIndex >= 0)
                {
                    Surface surface = info.SensorCalibration.Surfaces[activeIndex];

                    if (surface.SurfaceID > 0)
                    {
                        // For pre-defined surfaces, all surfaces would be updated with the same calibration data
                        info.ZentevikCalibration.PresetCalibrationData = data.SensorData;
                        for (int i = 0; i < info.SensorCalibration.Surfaces.Count; i++)
                        {
                            if (info.SensorCalibration.Surfaces[i].SurfaceID > 0)
                            {
                                info.SensorCalibration.Surfaces[i].IsCalibrated = true;
                                // "d MMM yyyy" gives the day without a leading zero, an
                                // abbreviated month name and a four-digit year, using the current
                                // culture.
                                info.SensorCalibration.Surfaces[i].CalibrationDate = DateTime.Now.ToString("d MMM yyyy");
                            }
                        }

                        ret = true;
                    }
                    else if (surface.SurfaceID == SurfaceID.Custom)
                    {
                        int index = info.ZentevikCalibration.CustomCalibrationData.FindIndex(c =>
                            c.Id.Equals(info.SensorCalibration.ActiveSurfaceGuid));

                        if (index >= 0)
                        {
                            // An existing custom entry keeps its Id and SurfaceID; only its sensor
                            // data is replaced.
                            info.ZentevikCalibration.CustomCalibrationData[index].SensorData = data.SensorData;
                        }
                        else
                        {
                            ZentevikCalibrationData dt = new ZentevikCalibrationData()
                            {
                                Id = info.SensorCalibration.ActiveSurfaceGuid,
                                SensorData = data.SensorData,
                                SurfaceID = SurfaceID.Custom
                            };

                            info.ZentevikCalibration.CustomCalibrationData.Add(dt);
                        }

                        // Only the active custom surface is marked, unlike the preset branch,
                        // which marks all preset surfaces.
                        info.SensorCalibration.Surfaces[activeIndex].IsCalibrated = true;
                        info.SensorCalibration.Surfaces[activeIndex].CalibrationDate = DateTime.Now.ToString("d MMM yyyy");

                        ret = true;
                    }

                    if (ret)
                    {
                        lock (_lock)
                        {
                            _calibrations[device.Handle] = info;
                        }
                        string path = _util.GetCalibrationsFilePath(device);

                        // Both writes run. With |= the result is true when at least one succeeds,
                        // e.g. false then true gives true, so true does not mean both records were
                        // saved.
                        ret = _server.Write(path, CalibrationInfo_Zentevik.SENSORCAL_ZENTEVIK, info.SensorCalibration);
                        ret |= _server.Write(path, CalibrationInfo_Zentevik.ZENTEVIK_DATA, info.ZentevikCalibration);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Replaces item with the cached Zentevik record for the handle, then puts the caller's
        /// Device back on the result. item.Device must be set by the caller, since its Handle is
        /// the lookup key.
        /// </summary>
        public virtual bool GetCalibrationData(ref ZentevikCalibration item)
        {
            if (_calibrations.ContainsKey(item.Device.Handle))
            {
                Device device = item.Device;
                item = _calibrations[item.Device.Handle].ZentevikCalibration;
                item.Device = device;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Replaces the cached Zentevik record as a whole and writes only ZENTEVIK_DATA; the
        /// SensorCalibration record is not touched.
        /// </summary>
        public virtual bool SetCalibrationData(ZentevikCalibration item)
        {
            if (_calibrations.ContainsKey(item.Device.Handle))
            {
                lock (_lock)
                {
                    _calibrations[item.Device.Handle].ZentevikCalibration = item;
                }

                string path = _util.GetCalibrationsFilePath(item.Device);
                return _server.Write(path, CalibrationInfo_Zentevik.ZENTEVIK_DATA, item);
            }

            return false;
        }

        /// <summary>
        /// Rejects a surface whose Id already exists (false, nothing written). A preset surface
        /// counts as calibrated exactly when the shared preset data differs from the empty marker,
        /// because all preset surfaces share that one value. A custom surface is added with the
        /// flags the caller gave it. Through ref, the caller sees the IsCalibrated and date values
        /// set here.
        /// </summary>
        public virtual bool AddSurface(Device device, ref Surface surface)
        {
            if (_calibrations.ContainsKey(device.Handle))
            {
                Guid guid = surface.Id;
                CalibrationInfo_Zentevik info = _calibrations[device.Handle];

                if (info.SensorCalibration.Surfaces.FindIndex(c => c.Id.Equals(guid)) < 0)
                {
                    if (surface.SurfaceID > 0)
                    {
                        surface.IsCalibrated = !info.ZentevikCalibration.PresetCalibrationData.Equals(_emptySensorData);
                        if (surface.IsCalibrated)
                        {
                            surface.CalibrationDate = DateTime.Now.ToString("d MMM yyyy");
                        }
                    }

                    info.SensorCalibration.Surfaces.Add(surface);
                    lock (_lock)
                    {
                        _calibrations[device.Handle] = info;
                    }

                    string path = _util.GetCalibrationsFilePath(device);
                    return _server.Write(path, CalibrationInfo_Zentevik.SENSORCAL_ZENTEVIK, info.SensorCalibration);
                }
            }

            return false;
        }

        /// <summary>
        /// Removes the surface and any custom data with the same GUID independently, so either may
        /// be missing. Deleting the active surface clears the active GUID and sets the state to
        /// Temporarily_Inactive, which keeps SetSensorCalibration from targeting a removed surface.
        /// Both records are written even when the GUID matched nothing, and the result is true if
        /// either write succeeds.
        /// </summary>
        public virtual bool DeleteSurface(Device device, Guid guid)
        {
            if (_calibrations.ContainsKey(device.Handle))
            {
                CalibrationInfo_Zentevik info = _calibrations[device.Handle];

                int surfIndex = info.SensorCalibration.Surfaces.FindIndex(c => c.Id.Equals(guid));
                int dataIndex = info.ZentevikCalibration.CustomCalibrationData.FindIndex(c => c.Id.Equals(guid));

                if (surfIndex >= 0)
                {
                    info.SensorCalibration.Surfaces.RemoveAt(surfIndex);
                }

                if (dataIndex >= 0)
                {
                    info.ZentevikCalibration.CustomCalibrationData.RemoveAt(dataIndex);
                }

                if (info.SensorCalibration.ActiveSurfaceGuid == guid)
                {
                    info.SensorCalibration.ActiveSurfaceGuid = Guid.Empty;
                    info.SensorCalibration.State = (uint)State.Temporarily_Inactive;
                }

                lock (_lock)
                {
                    _calibrations[device.Handle] = info;
                }

                bool ret = true;
                string path = _util.GetCalibrationsFilePath(device);

                ret = _server.Write(path, CalibrationInfo_Zentevik.SENSORCAL_ZENTEVIK, info.SensorCalibration);
                ret |= _server.Write(path, CalibrationInfo_Zentevik.ZENTEVIK_DATA, info.ZentevikCalibration);

                return ret;
            }

            return false;
        }

        /// <summary>
        /// Looks the surface up by Id and copies only Name from the argument; other fields of the
        /// passed surface are ignored.
        /// </summary>
        public virtual bool RenameSurface(Device device, Surface surface)
        {
            if (_calibrations.ContainsKey(device.Handle))
            {
                Guid guid = surface.Id;
                CalibrationInfo_Zentevik info = _calibrations[device.Handle];

                int index = info.SensorCalibration.Surfaces.FindIndex(c => c.Id.Equals(guid));
                if (index >= 0)
                {
                    info.SensorCalibration.Surfaces[index].Name = surface.Name;
                    lock (_lock)
                    {
                        _calibrations[device.Handle] = info;
                    }

                    string path = _util.GetCalibrationsFilePath(device);
                    return _server.Write(path, CalibrationInfo_Zentevik.SENSORCAL_ZENTEVIK, info.SensorCalibration);
                }
            }

            return false;
        }

        /// <summary>
        /// Looks up by surface.Id and, on a match, replaces surface with the stored one. On a miss,
        /// surface is left unchanged and false is returned.
        /// </summary>
        public virtual bool GetSurface(Device device, ref Surface surface)
        {
            if (_calibrations.ContainsKey(device.Handle))
            {
                Guid guid = surface.Id;
                CalibrationInfo_Zentevik info = _calibrations[device.Handle];

                int index = info.SensorCalibration.Surfaces.FindIndex(c => c.Id.Equals(guid));
                if (index >= 0)
                {
                    surface = info.SensorCalibration.Surfaces[index];
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only guid selects the surface, and the SurfaceID argument is not read. The GUID must
        /// match an existing surface; it becomes the target that SetSensorCalibration later writes
        /// data for.
        /// </summary>
        public virtual bool StartCalibration(
            Device device,
            SurfaceID surface,
            Guid guid
            )
        {
            if (_calibrations.ContainsKey(device.Handle))
            {
                CalibrationInfo_Zentevik info = _calibrations[device.Handle];

                int index = info.SensorCalibration.Surfaces.FindIndex(c => c.Id.Equals(guid));
                if (index >= 0)
                {
                    info.SensorCalibration.State = (uint)State.Active;
                    info.SensorCalibration.ActiveSurfaceGuid = guid;
                    lock (_lock)
                    {
                        _calibrations[device.Handle] = info;
                    }

                    string path = _util.GetCalibrationsFilePath(device);
                    return _server.Write(path, CalibrationInfo_Zentevik.SENSORCAL_ZENTEVIK, info.SensorCalibration);
                }
            }

            return false;
        }

        /// <summary>
        /// Same pattern as GetCalibrationData: item.Device supplies the handle, and the caller's
        /// Device is restored on the cached object returned.
        /// </summary>
        public virtual bool Get(ref SensorCalibration item)
        {
            if (_calibrations.ContainsKey(item.Device.Handle))
            {
                Device device = item.Device;
                item = _calibrations[item.Device.Handle].SensorCalibration;
                item.Device = device;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies only State, ActiveSurfaceGuid and LiftOff into the cached record; the surfaces
        /// list in item is ignored. Only SENSORCAL_ZENTEVIK is written.
        /// </summary>
        public virtual bool Set(SensorCalibration item)
        {
            if (_calibrations.ContainsKey(item.Device.Handle))
            {
                CalibrationInfo_Zentevik info = _calibrations[item.Device.Handle];
                info.SensorCalibration.State = item.State;
                info.SensorCalibration.ActiveSurfaceGuid = item.ActiveSurfaceGuid;
                info.SensorCalibration.LiftOff = item.LiftOff;

                lock (_lock)
                {
                    _calibrations[item.Device.Handle] = info;
                }

                string path = _util.GetCalibrationsFilePath(item.Device);
                return _server.Write(path, CalibrationInfo_Zentevik.SENSORCAL_ZENTEVIK, info.SensorCalibration);
            }

            return false;
        }
    }
}
