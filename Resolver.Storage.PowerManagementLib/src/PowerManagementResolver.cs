/*
 * Keeps an in-memory cache of power management settings for each device, keyed by device handle.
 * The cache is filled from server storage when a device is added or user settings are about to
 * load, and entries are dropped when a device is removed. A load reads the device's server copy
 * first. If that fails, it reads a local default file, reattaches the device and writes the result
 * back to the server. Set replaces the cached entry and persists it, Get only reads the cache, and
 * Add and Delete throw. One lock object guards the dictionary, while server reads and writes run
 * outside it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SimpleInjector;
using Common.DeviceDetection;
using Common.Internal;
using Common.BrisaRia.Accounts;
using Common.Configurator;
using Common.Storage;

namespace Resolver.Storage.PowerManagementLib
{
    public class PowerManagementResolver : IDataFeatureResolver<Contract.PowerManagementLib.PowerManagement>
    {
        #region Init
        private readonly ITextLogger _logger;
        private readonly Utility _util;
        private readonly IServerWriter _server;
        private readonly Common.Storage.Basic.ILocalWriter _local;
        private readonly IDeviceDetection _deviceDetector;
        private readonly IFeatureManager _manager;
        private readonly IAccounts _account;
        private readonly IThreadSafeList<ConnectedDevice> _devices;
        /// <summary>
        /// Entries are replaced as whole objects under the device handle and never merged.
        /// </summary>
        private Dictionary<long, Contract.PowerManagementLib.PowerManagement> _powerManagements;

        /// <summary>
        /// Guards every access to the cache dictionary; server I/O in Set and LoadPowerManagement
        /// happens outside this lock.
        /// </summary>
        private object _lock = new object();

        public PowerManagementResolver(
        ITextLogger logger,
        Utility util,
        IDeviceDetection detector,
        IServerWriter server,
        Common.Storage.Basic.ILocalWriter local,
        IThreadSafeList<ConnectedDevice> devices,
        IFeatureManager manager,
        IAccounts account)
        {
            _logger = logger;
            _util = util;
            _deviceDetector = detector;
            _server = server;
            _local = local;
            _manager = manager;
            _account = account;
            _powerManagements = new Dictionary<long, Contract.PowerManagementLib.PowerManagement>();
            _devices = devices;
            Id = 0;

            // With no detector, loads happen only through this account handler.
            _account.OnPreLoadUserSettings += _account_OnPreLoadUserSettings;

            if (_deviceDetector != null)
            {
                _deviceDetector.DeviceAdded += _deviceDetector_DeviceAdded;
                _deviceDetector.DeviceRemoved += _deviceDetector_DeviceRemoved;
            }
        }

        /// <summary>
        /// The status argument is ignored; each connected device is reloaded and its cached entry
        /// replaced.
        /// </summary>
        private void _account_OnPreLoadUserSettings(Contract.Central.UserSettingsChangedEnum status)
        {
            foreach (var cdevice in _devices.List)
            {
                LoadPowerManagement(cdevice.Device);
            }
        }
        #endregion Init

        #region Properties
        public int Id { get; set; }
        #endregion Properties

        #region IDataFeatureResolver
        public virtual bool Add(ref Contract.PowerManagementLib.PowerManagement item)
        {
            throw new NotSupportedException();
        }

        public virtual bool Delete(Contract.PowerManagementLib.PowerManagement item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// On a hit, the caller's reference becomes the cached instance. On a miss, TryGetValue
        /// sets item to null, so the caller loses the object it passed in. Requires item and
        /// item.Device to be non-null.
        /// </summary>
        public virtual bool Get(ref Contract.PowerManagementLib.PowerManagement item)
        {
            lock (_lock)
            {
                return _powerManagements.TryGetValue(item.Device.Handle, out item);
            }
        }

        /// <summary>
        /// The cache is updated under the lock before the server write. The write's result is
        /// discarded, so Set reports true whatever SaveToAccount returns.
        /// </summary>
        public virtual bool Set(Contract.PowerManagementLib.PowerManagement item)
        {
            lock (_lock)
            {
                _powerManagements[item.Device.Handle] = item;
            }
            SaveToAccount(item);
            _logger.Info("Set - {0}", item);
            return true;
        }
        #endregion IDataFeatureResolver

        #region Methods
        /// <summary>
        /// The path comes from the device and the feature name is the storage key, so saves and
        /// reads for the same device meet at the same location.
        /// </summary>
        private bool SaveToAccount(Contract.PowerManagementLib.PowerManagement item)
        {
            var path = _util.GetPowerManagementFilePath(item.Device);
            return _server.Write(path, item.Feature.Name, item);
        }

        private void LoadPowerManagement(Contract.Common.Device device)
        {
            if (device == null)
            {
                return;
            }

            // Devices without this feature id never get a cache entry.
            if (!_manager.HasFeature(device, Contract.PowerManagementLib.PowerManagement._id))
            {
                return;
            }

            var path = _util.GetPowerManagementFilePath(device);
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            try
            {
                var item = new Contract.PowerManagementLib.PowerManagement();
                item.Device = device;
                // Fallback order: server copy, then the local default file. A default is saved
                // back so the next load can find a server copy.
                if (!ReadPowerManagement(path, device, ref item))
                {
                    if (!_local.Read(_util.GetDefaultFilePath(item), ref item))
                    {
                        _logger.Warn("Failed to create default power management file. "
                            + "Feature might be unsupported.");
                        return;
                    }
                    // The default read may have replaced item, so the device is attached again
                    // before saving.
                    item.Device = device;
                    SaveToAccount(item);
                }
                // Caching happens only after a server or default read succeeded; the early return
                // above leaves any existing entry untouched.
                lock (_lock)
                {
                    _powerManagements[device.Handle] = item;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, leaving the cache as it was.
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {ex.Message}");
            }
        }
        
        private void UnloadPowerManagement(Contract.Common.Device device)
        {
            try
            {
                if (device == null || _powerManagements == null)
                {
                    return;
                }
                // Removal takes the same lock as the load and set paths.
                lock (_lock)
                {
                    _powerManagements.Remove(device.Handle);
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {ex.Message}");
            }
        }

        /// <summary>
        /// Reads into a fresh instance so the caller's item is replaced only on success. The lookup
        /// key is the feature name of the caller's item.
        /// </summary>
        private bool ReadPowerManagement(string path,
            Contract.Common.Device device,
            ref Contract.PowerManagementLib.PowerManagement item)
        {
            try
            {
                // Returning false here sends the caller to the default-file fallback.
                if (_server == null || _powerManagements == null)
                {
                    return false;
                }
                var read = new Contract.PowerManagementLib.PowerManagement();
                if (_server.Read(path, item.Feature.Name, ref read))
                {
                    item = read;
                    item.Device = device;
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {ex.Message}");
                return false;
            }
        }
        #endregion Methods

        #region Event Handlers
        private void _deviceDetector_DeviceAdded(DeviceDetection_EventArgs args)
        {
            // When no user is logged in, the device stays uncached until a later load, such as the
            // account preload handler.
            if (_account.IsLoggedInUser(false))
            {
                LoadPowerManagement(args.Device);
            }
            else
            {
                _logger.Error("PowerManagementResolver: User not yet logged-in.");
            }
        }

        private void _deviceDetector_DeviceRemoved(DeviceDetection_EventArgs args)
        {
            // Removal does not check login state.
            UnloadPowerManagement(args.Device);
        }
        #endregion Event Handlers
    }
}
