/*
 * Keeps an in-memory cache of DedicatedMatPowerIndicator settings, one per device handle, filled
 * from server-side account storage. Entries are loaded when a device is added while a user is
 * logged in, and for every connected device when user settings are about to load. Entries are
 * dropped when a device is removed. Loading tries the server copy first; if that fails, it reads a
 * local default, attaches the device and writes it back to the server. Set replaces the cached
 * entry and writes it to the server at once.
 */
using System;
using System.Collections.Generic;
using Common.Configurator;
using System.Reflection;

using Common.DeviceDetection;
using Common.Internal;
using Common.BrisaRia.Accounts;
using Common.Storage;
using Common.Storage.Basic;

using Contract.DedicatedMatPowerIndicatorLib;
using Contract.Common;
using Contract.Central;

namespace Resolver.Storage.DedicatedMatPowerIndicatorLib
{
  public class DedicatedMatPowerIndicatorResolver : IDataFeatureResolver<DedicatedMatPowerIndicator>
  {
    public DedicatedMatPowerIndicatorResolver(ITextLogger        logger,
                            Utility            util,
                            IDeviceDetection   detector,
                            IServerWriter      server,
                            ILocalWriter       local,
                            IThreadSafeList<ConnectedDevice>     devices,
                            IFeatureManager    manager,
                            IAccounts          account)
    {
      _logger = logger;
      _util = util;
      _deviceDetector = detector;
      _server = server;
      _local = local;
      _manager = manager;
      _account = account;

      // Keyed by Device.Handle, so a later load or Set for the same handle overwrites the earlier
      // entry instead of adding a second one.
      _DedicatedMatPowerIndicators = new Dictionary<long, DedicatedMatPowerIndicator>();
      _devices                = devices;

      Id = 0;

      // Reloads every device already in the shared connected-device list, covering devices that
      // were added before any user was logged in.
      _account.OnPreLoadUserSettings += _account_OnPreLoadUserSettings;

      // Without a detector, no add or remove events arrive, so the cache is filled only by the
      // pre-load pass and by Set.
      if (_deviceDetector != null)
      {
        _deviceDetector.DeviceAdded += _deviceDetector_DeviceAdded;
        _deviceDetector.DeviceRemoved += _deviceDetector_DeviceRemoved;
      }
    }

    void _account_OnPreLoadUserSettings(UserSettingsChangedEnum status)
    {
      foreach (ConnectedDevice connectedDevice in _devices.List) 
      {                         
        LoadDedicatedMatPowerIndicator(connectedDevice.Device);
      }
    }

    public int Id { get; set; }

    public virtual bool Add(ref DedicatedMatPowerIndicator item)
    {
      throw new NotImplementedException();
    }

    public virtual bool Delete(DedicatedMatPowerIndicator item)
    {
      throw new NotImplementedException();
    }

    public virtual bool Get(ref DedicatedMatPowerIndicator item)
    {
      // On a miss, TryGetValue sets item to null, so the caller's passed-in instance is lost and
      // false is returned.
      return _DedicatedMatPowerIndicators.TryGetValue(item.Device.Handle, out item);
    }

    public virtual bool Set(DedicatedMatPowerIndicator item)
    {
      // The indexer inserts or replaces, so setting an already cached handle never throws.
      _DedicatedMatPowerIndicators[item.Device.Handle] = item;

      SaveToAccount(item);

      _logger.Info("Set - {0}", item);

      return (true);
    }

    private bool SaveToAccount(DedicatedMatPowerIndicator item)
    {
      string path = _util.GetDedicatedMatPowerIndicatorFilePath(item.Device);
      
      // The feature name selects this feature's entry within the per-device file at path.
      return (_server.Write<DedicatedMatPowerIndicator>(path, item.Feature.Name, item));
    }

    private void LoadDedicatedMatPowerIndicator(Device device)
    {
      // Null devices and devices without this feature get no cache entry, so Get misses for them.
      if (null == device) { return; }
      
      if(!_manager.HasFeature(device, DedicatedMatPowerIndicator._id)) { return; }

      string path = _util.GetDedicatedMatPowerIndicatorFilePath(device);

      if (string.IsNullOrEmpty(path)) { return; }

      try
      {
        DedicatedMatPowerIndicator item = new DedicatedMatPowerIndicator();
        item.Device = device;

        // Fallback order: server copy first, then the local default. If both fail, the method
        // returns before caching.
        if (!ReadDedicatedMatPowerIndicator(path, device, ref item))
        {
          string filePath = _util.GetDefaultFilePath<DedicatedMatPowerIndicator>(item);
          
          if (!_local.Read<DedicatedMatPowerIndicator>(filePath, ref item))
          {
            _logger.Warn("Failed to create default dedicated mat power indicator file. Feature might be unsupported.");
            return;
          }

          item.Device = device; // local file doesnt have a device

          // Writing the default back lets the next load for this device succeed from the server.
          SaveToAccount(item);
        }

        // Reached only after one of the two reads succeeded.
        _DedicatedMatPowerIndicators[device.Handle] = item;
      }
      catch (Exception e)
      {
        // Exceptions are logged, not rethrown, so a failing device does not stop the pre-load loop
        // or the event raiser.
        _logger.Error("{0}: {1}", MethodInfo.GetCurrentMethod().Name, e.Message);
      }
    }

    private void UnloadDedicatedMatPowerIndicator(Device device)
    {
      try
      {
        if (null == device || null == _DedicatedMatPowerIndicators) { return; }

        lock (_lock) 
        {
          _DedicatedMatPowerIndicators.Remove(device.Handle);
        }
      }
      catch (Exception e)
      {
        _logger.Error("{0}: {1}", MethodInfo.GetCurrentMethod().Name, e.Message);
      }
    }

    private bool ReadDedicatedMatPowerIndicator(string path, Device device, ref DedicatedMatPowerIndicator item)
    {
      try
      {
        if (null == _server || null == _DedicatedMatPowerIndicators) { return false; }

        DedicatedMatPowerIndicator outputItem = new DedicatedMatPowerIndicator();

        // The read goes into a fresh object and item is replaced only on success. On failure, the
        // caller keeps its original item with its device set, which the default-file fallback
        // relies on.
        if (_server.Read<DedicatedMatPowerIndicator>(path, item.Feature.Name, ref outputItem))
        {
          item = outputItem;
          item.Device = device;

          return (true);
        }

        return (false);
      }
      catch (Exception e)
      {
        _logger.Error("{0}: {1}", MethodInfo.GetCurrentMethod().Name, e.Message);
        return (false);
      }
    }


    private void _deviceDetector_DeviceAdded(DeviceDetection_EventArgs args)
    {      
      // A device added before login is only logged and stays uncached until the next pre-load
      // pass.
      if (_account.IsLoggedInUser())
      {
        LoadDedicatedMatPowerIndicator(args.Device);
      }
      else
      {
        _logger.Error("DedicatedMatPowerIndicatorResolver: User not yet logged-in.");
      }
    }

    private void _deviceDetector_DeviceRemoved(DeviceDetection_EventArgs args)
    {
      UnloadDedicatedMatPowerIndicator(args.Device);
    }

    private Dictionary<long, DedicatedMatPowerIndicator> _DedicatedMatPowerIndicators;

    private readonly ITextLogger _logger;
    private readonly Utility _util;
    private readonly IServerWriter _server;
    private readonly ILocalWriter _local;
    private readonly IDeviceDetection _deviceDetector;
    private readonly IFeatureManager _manager;
    private readonly IAccounts _account;

    private readonly IThreadSafeList<ConnectedDevice> _devices;
    /// <summary>
    /// Taken only around removal.
    /// </summary>
    private object _lock = new object();
  }
}
