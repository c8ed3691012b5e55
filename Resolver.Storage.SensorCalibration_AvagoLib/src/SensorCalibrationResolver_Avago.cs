/*
 * Keeps an in-memory cache of per-device calibration records, keyed by device handle, and saves
 * changes through the server writer. Device-added events and the pre-load-user-settings event fill
 * the cache. Each load reads two sections from the device's calibrations file and falls back to a
 * local default file for the surface list. Device removal drops the cached entry. Public methods
 * look up the cached record, edit its surface list, active surface or custom sensor data, store
 * the record back under _lock, and write the changed section or sections to the same calibrations
 * path.
 */
using System;
using System.Collections.Generic;
using Common.AvagoSensorCalibrationDataLib;
using Common.Configurator;
using Common.DeviceDetection;
using Common.Internal;
using Common.BrisaRia.Accounts;
using Common.SensorCalibrationLib;
using Common.Storage;
using Common.Storage.Basic;
using Contract.Central;
using Contract.Common;
using Contract.SensorCalibrationLib;

namespace Resolver.Storage.SensorCalibration_AvagoLib
{
	/// <summary>
	/// Pairs a device's surface-list record with its Avago custom sensor data; the two string
	/// constants name the sections of the calibrations file that each part is read from and written
	/// to.
	/// </summary>
	public class CalibrationInfo_Avago
	{
		public SensorCalibration SensorCalibration { get; set; }
		public AvagoCalibration AvagoCalibration { get; set; }

		public static readonly string SENSORCAL_AVAGO = "SensorCalibration_Avago";
		public static readonly string AVAGO_DATA = "AvagoCalibrationData";

		/// <summary>
		/// Both parts start as new objects, so an instance built without an initializer has no null
		/// parts.
		/// </summary>
		public CalibrationInfo_Avago()
		{
			SensorCalibration = new SensorCalibration();
			AvagoCalibration = new AvagoCalibration();
		}
	}

	/// <summary>
	/// Serves the Avago-specific, generic sensor calibration and feature resolver interfaces from
	/// one shared cache; Add, Delete and StopCalibration throw NotSupportedException.
	/// </summary>
	public class SensorCalibrationResolver_Avago : IDataSensorCalibrationResolver_Avago<AvagoCalibrationData, AvagoCalibration>, ISensorCalibrationResolver, IFeatureResolver<SensorCalibration>
	{
		private readonly ITextLogger _logger;

		private readonly Utility _util;
		private readonly IServerWriter _server;
		private readonly ILocalWriter _local;
		private readonly IDeviceDetection _deviceDetector;
		private readonly IFeatureManager _manager;
		private readonly IAccounts _account;
		private readonly IThreadSafeList<ConnectedDevice> _devices;
		/// <summary>
		/// An entry exists only for a device that has both features, has a calibrations path and
		/// whose surface list loaded from the server or from the local default.
		/// </summary>
		private Dictionary<long, CalibrationInfo_Avago> _calibrations;
		private object _lock = new object();
		private readonly AvagoSensorData _emptySensorData;

		/// <summary>
		/// The cache starts empty and is filled only by the events subscribed here; device events
		/// are wired only when a detector is supplied.
		/// </summary>
		public SensorCalibrationResolver_Avago(ITextLogger logger, Utility util, IDeviceDetection detector, IServerWriter server, ILocalWriter local, IThreadSafeList<ConnectedDevice> devices, IFeatureManager manager, IAccounts account)
		{
			_logger = logger;

			_util = util;
			_deviceDetector = detector;
			_server = server;
			_local = local;
			_manager = manager;
			_calibrations = new Dictionary<long, CalibrationInfo_Avago>();
			_emptySensorData = new AvagoSensorData();
			_devices = devices;

			Id = 0;

			// Setup Events.
			_account = account;
			_account.OnPreLoadUserSettings += _account_OnPreLoadUserSettings;

			if (_deviceDetector != null)
			{
				_deviceDetector.DeviceAdded += _deviceDetector_DeviceAdded;
				_deviceDetector.DeviceRemoved += _deviceDetector_DeviceRemoved;
			}
		}

		/// <summary>
		/// Reloads calibration for every device in the connected list, replacing any cached entry
		/// for each handle.
		/// </summary>
		private void _account_OnPreLoadUserSettings(UserSettingsChangedEnum status)
		{
			foreach (ConnectedDevice cd in _devices.List)
				LoadCalibration(cd.Device);
		}

		/// <summary>
		/// When no user is logged in, the error is logged and the device gets no cache entry from
		/// this event.
		/// </summary>
		private void _deviceDetector_DeviceAdded(DeviceDetection_EventArgs args)
		{
			if (_account.IsLoggedInUser(false))
				LoadCalibration(args.Device);
			else
				_logger.Error("SensorCalibrationResolver_Avago: User not yet logged-in.");
		}

		private void _deviceDetector_DeviceRemoved(DeviceDetection_EventArgs args)
		{
			UnloadCalibration(args.Device);
		}

		/// <summary>
		/// Reads into a fresh object and copies it into item only on success, stamping the given
		/// device on it; returns false on a missing writer or cache, a failed read or an exception.
		/// </summary>
		private bool ReadSensorCalibration(string path, Device device, ref SensorCalibration item)
		{
			try
			{
				if (_server == null || _calibrations == null)
					return false;

				var comObj = new SensorCalibration();
				if (_server.Read<SensorCalibration>(path, CalibrationInfo_Avago.SENSORCAL_AVAGO, ref comObj))
				{
					item = comObj;
					item.Device = device;
					return true;
				}

				return false;
			}
			catch (Exception ex)
			{
				_logger.Error(string.Format("{0}: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
				return false;
			}
		}

		/// <summary>
		/// Returns comObj whether or not the read succeeds, so a failed read does not stop
		/// LoadCalibration from caching the device; the device is stamped only when the read
		/// succeeds.
		/// </summary>
		private AvagoCalibration ReadSensorData(string path, Device device)
		{
			var comObj = new AvagoCalibration();
			try
			{
				if (_server == null || _calibrations == null)
					return comObj;

				if (_server.Read<AvagoCalibration>(path, CalibrationInfo_Avago.AVAGO_DATA, ref comObj))
				{
					comObj.Device = device;
					return comObj;
				}

				return comObj;
			}
			catch (Exception ex)
			{
				_logger.Error(string.Format("{0}: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
				return comObj;
			}
		}

		/// <summary>
		/// Skips devices lacking either feature or a calibrations path. If the server read fails,
		/// it falls back to the local default file; if both fail, nothing is cached. Sensor data is
		/// then read from the same path, and the pair replaces any entry for the handle.
		/// </summary>
		private void LoadCalibration(Device device)
		{
			if (device == null)
				return;

			if (_manager.HasFeature(device, SensorCalibration._id) == false ||
				_manager.HasFeature(device, AvagoCalibration._id) == false)
				return;

			var calFilePath = _util.GetCalibrationsFilePath(device);
			if (string.IsNullOrEmpty(calFilePath))
				return;

			try
			{
				var comObj = new SensorCalibration();
				// Device is set first so the object passed to GetDefaultFilePath already carries
				// it.
				comObj.Device = device;
				if (
						ReadSensorCalibration(calFilePath, device, ref comObj) == false)
				{
					if (_local.Read<SensorCalibration>(_util.GetDefaultFilePath(comObj), ref comObj) == false)
					{
						// error!
						_logger.Warn("Failed to create default sensor calibration file. Feature might be unsupported.");
						return;
					}
				}

				var sensorData = ReadSensorData(calFilePath, device);

				if (comObj != null && sensorData != null)
				{
					var newInfo = new CalibrationInfo_Avago()
					{
						AvagoCalibration = sensorData,
						SensorCalibration = comObj,
					};

					lock (_lock)
					{
						// Indexer assignment rather than Add, so reloading an already cached
						// handle overwrites instead of throwing.
						_calibrations[device.Handle] = newInfo;
					}
				}

			}
			catch (Exception ex)
			{
				_logger.Error(string.Format("{0}: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
			}
		}

		private void UnloadCalibration(Device device)
		{
			try
			{
				if (device == null || _calibrations == null)
					return;

				lock (_lock)
				{
					// Removing a handle that has no entry just returns false, so repeated removals
					// are harmless.
					_calibrations.Remove(device.Handle);
				}
			}
			catch (Exception ex)
			{
				_logger.Error(string.Format("{0}: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
			}
		}

		public int Id { get; set; }

		/// <summary>
		/// Requires a cached entry and an active surface that is in the surface list with a
		/// SurfaceID above -1. It then updates or appends the custom data entry keyed by the active
		/// surface Guid, marks that surface calibrated with the current date and writes both
		/// sections.
		/// </summary>
		public virtual bool SetSensorCalibration(Device device, uint liftOff, AvagoCalibrationData data)
		{
			bool bRet = false;

			if (_calibrations.ContainsKey(device.Handle))
			{
				CalibrationInfo_Avago info = _calibrations[device.Handle];
				// Example: after DeleteSurface clears the active Guid to Guid.Empty, no surface
				// normally matches, index is -1 and false is returned without writing.
				int index = info.SensorCalibration.Surfaces.FindIndex(c => c.Id.Equals(info.SensorCalibration.ActiveSurfaceGuid));

				if (index >= 0)
				{
					{
						if ((int)info.SensorCalibration.Surfaces[index].SurfaceID > -1)
						{
							int customIndex = info.AvagoCalibration.CustomCalibrationData.FindIndex(c => c.Id.Equals(info.SensorCalibration.ActiveSurfaceGuid));
							if (customIndex >= 0)
							{
								info.AvagoCalibration.CustomCalibrationData[customIndex].SensorData = data.SensorData;
							}
							else
							{
								// New custom entries always get SurfaceID 0, whatever the
								// surface's own SurfaceID is.
								AvagoCalibrationData avagoCustomCalibrationdata = new AvagoCalibrationData()
								{
									Id = info.SensorCalibration.ActiveSurfaceGuid,
									SensorData = data.SensorData,
									SurfaceID = 0
								};
								info.AvagoCalibration.CustomCalibrationData.Add(avagoCustomCalibrationdata);
							}

							info.SensorCalibration.Surfaces[index].IsCalibrated = true;
							// Stored as text in the "d MMM yyyy" pattern, with the month
							// abbreviated by the current culture.
							info.SensorCalibration.Surfaces[index].CalibrationDate = DateTime.Now.ToString("d MMM yyyy");

							bRet = true;
						}
					}

					if (bRet)
					{
						// Write files.
						lock (_lock)
						{
							_calibrations[device.Handle] = info;
						}

						string path = _util.GetCalibrationsFilePath(device);
						bRet = _server.Write<SensorCalibration>(path, CalibrationInfo_Avago.SENSORCAL_AVAGO, info.SensorCalibration);
						// The write is evaluated before the ||, so both sections are always
						// written; the result is true if either write succeeded.
						bRet = _server.Write<AvagoCalibration>(path, CalibrationInfo_Avago.AVAGO_DATA, info.AvagoCalibration) || bRet;
					}
				}
			}

			return bRet;
		}

		/// <summary>
		/// Replaces item with the cached value for the handle and restores the caller's Device on
		/// it; with no entry, returns false and leaves item unchanged. item.Device must be
		/// non-null.
		/// </summary>
		public virtual bool GetCalibrationData(ref AvagoCalibration item)
		{
			if (_calibrations.ContainsKey(item.Device.Handle))
			{
				var oldDevice = item.Device;
				item = _calibrations[item.Device.Handle].AvagoCalibration;
				item.Device = oldDevice;

				return true;
			}

			return false;
		}

		/// <summary>
		/// Replaces the cached Avago part wholesale and writes only that section; the surface list
		/// is untouched.
		/// </summary>
		public virtual bool SetCalibrationData(AvagoCalibration item)
		{
			if (_calibrations.ContainsKey(item.Device.Handle))
			{

				lock (_lock)
				{
					_calibrations[item.Device.Handle].AvagoCalibration = item;
				}

				var path = _util.GetCalibrationsFilePath(item.Device);
				return _server.Write<AvagoCalibration>(path, CalibrationInfo_Avago.AVAGO_DATA, item);
			}
			return false;
		}

		/// <summary>
		/// A surface whose Id already exists is not added, and false is returned without writing.
		/// Because surface is passed by ref, the caller sees the calibrated flag and date set here.
		/// </summary>
		public virtual bool AddSurface(Device device, ref Contract.SensorCalibrationLib.Surface surface)
		{
			if (_calibrations.ContainsKey(device.Handle))
			{
				Guid id = surface.Id;
				CalibrationInfo_Avago info = _calibrations[device.Handle];
				if (info.SensorCalibration.Surfaces.FindIndex(c => c.Id.Equals(id)) < 0)
				{

					// Calibrate surface when it is not default.
					if ((int)surface.SurfaceID > 0)
					{
						surface.IsCalibrated = true;
						surface.CalibrationDate = DateTime.Now.ToString("d MMM yyyy");
					}

					info.SensorCalibration.Surfaces.Add(surface);
					lock (_lock)
					{
						_calibrations[device.Handle] = info;
					}

					var path = _util.GetCalibrationsFilePath(device);
					return _server.Write<SensorCalibration>(path, CalibrationInfo_Avago.SENSORCAL_AVAGO, info.SensorCalibration);
				}
			}

			return false;
		}

		/// <summary>
		/// The surface and its custom data entry are removed independently, so either may be
		/// absent. If the deleted surface was active, the active Guid is cleared and State reset to
		/// 0. Returns true for a cached handle when either write succeeds, even if nothing matched.
		/// </summary>
		public virtual bool DeleteSurface(Device device, Guid guid)
		{
			if (_calibrations.ContainsKey(device.Handle))
			{
				CalibrationInfo_Avago info = _calibrations[device.Handle];
				var index = info.SensorCalibration.Surfaces.FindIndex(c => c.Id.Equals(guid));
				var customDataIndex = info.AvagoCalibration.CustomCalibrationData.FindIndex(c => c.Id.Equals(guid));

				if (index >= 0)
					info.SensorCalibration.Surfaces.RemoveAt(index);
				if (customDataIndex >= 0)
					info.AvagoCalibration.CustomCalibrationData.RemoveAt(customDataIndex);

				if (info.SensorCalibration.ActiveSurfaceGuid == guid)
				{
					info.SensorCalibration.ActiveSurfaceGuid = Guid.Empty;
					info.SensorCalibration.State = 0;
				}

				lock (_lock)
				{
					_calibrations[device.Handle] = info;
				}

				bool bRet = true;
				var path = _util.GetCalibrationsFilePath(device);
				bRet = _server.Write<SensorCalibration>(path, CalibrationInfo_Avago.SENSORCAL_AVAGO, info.SensorCalibration);
				bRet = _server.Write<AvagoCalibration>(path, CalibrationInfo_Avago.AVAGO_DATA, info.AvagoCalibration) || bRet;

				return bRet;
			}

			return false;
		}

		/// <summary>
		/// Only Name is copied from the argument; an unknown Id returns false without writing.
		/// </summary>
		public virtual bool RenameSurface(Device device, Contract.SensorCalibrationLib.Surface surface)
		{
			if (_calibrations.ContainsKey(device.Handle))
			{
				var guid = surface.Id;
				CalibrationInfo_Avago info = _calibrations[device.Handle];
				var index = info.SensorCalibration.Surfaces.FindIndex(c => c.Id.Equals(guid));
				if (index >= 0)
				{
					info.SensorCalibration.Surfaces[index].Name = surface.Name;
					lock (_lock)
					{
						_calibrations[device.Handle] = info;
					}

					var path = _util.GetCalibrationsFilePath(device);
					return _server.Write<SensorCalibration>(path, CalibrationInfo_Avago.SENSORCAL_AVAGO, info.SensorCalibration);
				}
			}
			return false;
		}

		/// <summary>
		/// Matches on surface.Id and hands back the cached surface in place of the argument; on
		/// false the argument is unchanged.
		/// </summary>
		public virtual bool GetSurface(Device device, ref Contract.SensorCalibrationLib.Surface surface)
		{
			if (_calibrations.ContainsKey(device.Handle))
			{
				var guid = surface.Id;
				CalibrationInfo_Avago info = _calibrations[device.Handle];
				var index = info.SensorCalibration.Surfaces.FindIndex(c => c.Id.Equals(guid));
				if (index >= 0)
				{
					surface = info.SensorCalibration.Surfaces[index];
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Only guid is matched against the surface list; it becomes the active surface that
		/// SetSensorCalibration later updates, and State becomes 1.
		/// </summary>
		public virtual bool StartCalibration(Device device, Contract.SensorCalibrationLib.SurfaceID surface, Guid guid)
		{
			if (_calibrations.ContainsKey(device.Handle))
			{
				CalibrationInfo_Avago info = _calibrations[device.Handle];
				if (info.SensorCalibration.Surfaces.FindIndex(c => c.Id.Equals(guid)) >= 0)
				{
					info.SensorCalibration.State = 1;
					info.SensorCalibration.ActiveSurfaceGuid = guid;
					lock (_lock)
					{
						_calibrations[device.Handle] = info;
					}

					var path = _util.GetCalibrationsFilePath(device);
					return _server.Write<SensorCalibration>(path, CalibrationInfo_Avago.SENSORCAL_AVAGO, info.SensorCalibration);
				}
			}
			return false;
		}

		public virtual bool StopCalibration(Device device)
		{
			throw new NotSupportedException();
		}

		public virtual bool Add(ref SensorCalibration item)
		{
			throw new NotSupportedException();
		}

		public virtual bool Delete(SensorCalibration item)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Same lookup and Device restore as GetCalibrationData, applied to the surface-list part.
		/// </summary>
		public virtual bool Get(ref SensorCalibration item)
		{

			if (_calibrations.ContainsKey(item.Device.Handle))
			{
				var oldDevice = item.Device;
				item = _calibrations[item.Device.Handle].SensorCalibration;
				item.Device = oldDevice;

				return true;
			}

			return false;
		}

		/// <summary>
		/// Copies only State, ActiveSurfaceGuid and LiftOff into the cached record, leaving its
		/// surface list intact. Unlike StartCalibration, it does not check that the active Guid
		/// names an existing surface.
		/// </summary>
		public virtual bool Set(SensorCalibration item)
		{

			if (_calibrations.ContainsKey(item.Device.Handle))
			{
				CalibrationInfo_Avago info = _calibrations[item.Device.Handle];
				info.SensorCalibration.State = item.State;
				info.SensorCalibration.ActiveSurfaceGuid = item.ActiveSurfaceGuid;
				info.SensorCalibration.LiftOff = item.LiftOff;
				lock (_lock)
				{
					_calibrations[item.Device.Handle] = info;
				}

				var path = _util.GetCalibrationsFilePath(item.Device);
				return _server.Write<SensorCalibration>(path, CalibrationInfo_Avago.SENSORCAL_AVAGO, info.SensorCalibration);
			}

			return false;
		}
	}
}
