/*
 * Mirrors the devices reported by a SignalR hub into a caller-supplied collection and re-raises
 * the hub's notifications as .NET events. The constructor clears the collection and builds the
 * connection, but nothing arrives until Start is called. Each hub message (loading, loaded,
 * removed) goes to a private handler. The handler updates the collection and device resources,
 * queues UI feedback or registration work on background tasks, then raises the matching event.
 * When the connection closes, Connection_Closed disposes the helper, builds a fresh connection and
 * starts it again. Stop detaches that handler first, so a deliberate stop is not followed by a
 * reconnect.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Runtime.Serialization.Json;
using Microsoft.AspNet.SignalR.Client;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Common;
using Contract.Common;


namespace Ixtelin.Welbevia.Common
{
  public class ClientDevice : Contract.Common.Device
  {
    public override string ToString()
    {
      // Numeric IDs and the handle are shown both in decimal and in hex, so a Product_ID of 255
      // prints as "255 (0xFF)". The handlers use this text in their log lines.
      return "Name: " + Name + Environment.NewLine +
        "Product_ID: " + Product_ID + " (0x" + Product_ID.ToString("X") + ")" + Environment.NewLine +
        "Edition_ID: " + Edition_ID + " (0x" + Edition_ID.ToString("X") + ")" + Environment.NewLine +
        "Vendor_ID: " + Vendor_ID + " (0x" + Vendor_ID.ToString("X") + ")" + Environment.NewLine +
        "Serial_Number: " + Serial_Number + Environment.NewLine +
        "Firmware_Version: " + Firmware_Version + Environment.NewLine +
        "Handle: " + Handle + " (0x" + Handle.ToString("X") + ")" + Environment.NewLine +
        "Type: " + Type + Environment.NewLine +
        "SKU_ID: " + SKU_ID;

    }
  }

  public class DeviceConverter : JsonConverter
  {
    public override bool CanConvert(Type objectType)
    {
      // Matches the Device type exactly and not its subclasses.
      return objectType == typeof(Device);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
        JsonSerializer serializer)
    {
      Type type = typeof(ClientDevice);
      // Deserializes into ClientDevice, so anything declared as Device comes back as the client
      // subclass, with its ToString.
      return serializer.Deserialize(reader, type);
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
      serializer.Serialize(writer, value);
    }
  }

  public class DeviceDetectionClient : IHubClient
  {
    public delegate void OnDeviceEvent(ClientDevice device);
    public event OnDeviceEvent OnDeviceLoading;
    public event OnDeviceEvent OnDeviceLoaded;
    public event OnDeviceEvent OnDeviceRemoved;

    //Used for Hub functionality
    private HubConnectionHelper _hub = null;
    /// <summary>
    /// Belongs to the current connection and is replaced every time InitConnection runs.
    /// </summary>
    private IHubProxy _hubProx = null;

    /// <summary>
    /// Owned by the caller. It is cleared on construction and on Stop, and changed only by the hub
    /// handlers.
    /// </summary>
    private readonly ThreadSafeObservableCollection<ClientDevice> _devices = null;


    Dictionary<UInt32, string> deviceNames;

    public DeviceDetectionClient(ThreadSafeObservableCollection<ClientDevice> devices)
    {
      deviceNames = new Dictionary<UInt32, string>();

      _devices = devices;

      // Starts the shared collection empty, so it holds only devices that the hub reports after
      // this point.
      devices.Clear();

      InitConnection();     
    }

    private void InitConnection()
    {
      _hub = new HubConnectionHelper();

      // The proxy and its handlers are set up before the connection starts, because the SignalR
      // client does not accept new hub proxies once a connection is running.
      _hubProx = _hub.Connection.CreateHubProxy("DeviceDetectionHub");


      // The hub's payload for each of these three calls is deserialized as a ClientDevice and
      // passed to the matching private handler.
      _hubProx.On<ClientDevice>("OnDeviceLoading", device => _OnDeviceLoading(device));
      _hubProx.On<ClientDevice>("OnDeviceLoaded", device => _OnDeviceLoaded(device));
      _hubProx.On<ClientDevice>("OnDeviceRemoved", device => _OnDeviceRemoved(device));

      // if the server fails, start/connect a new one
      _hub.Connection.Closed += Connection_Closed;
    }

    private void Connection_Closed()
    {
      try
      {
        RzLogger.WriteLine("DeviceDetectionClient Connection_Closed: Disconnected, retrying to reconnect...");

        // The old connection is disposed before InitConnection replaces _hub and _hubProx with new
        // objects.
        _hub?.Dispose();

        RzLogger.WriteLine("DeviceDetectionClient Dispose");

        Thread.Sleep(5);

        RzLogger.WriteLine("DeviceDetectionClient InitConnection");

        // Only Dispose and InitConnection can throw into the catch below, because Start logs its
        // own failures and returns false.
        InitConnection();

        RzLogger.WriteLine("DeviceDetectionClient Starting");

        // reconnect to the server
        Start();
      }
      catch (Exception ex)
      {
        RzLogger.WriteLine(string.Format("DeviceDetectionClient Connection_Closed: {0}", ex.Message));
      }
    }

    public bool Start()
    {
      bool success = false;

      try
      {
        // Removing the handler before adding it keeps exactly one subscription, even though
        // InitConnection already attached one and Start may be called more than once.
        _hub.Connection.Closed -= Connection_Closed;
        _hub.Connection.Closed += Connection_Closed;
        // The returned task is not awaited, so true means the start was issued, not that the
        // connection is up.
        _hub.Connection.Start();                              
        success = true;
        RzLogger.WriteLine("DeviceDetectionClient Started");
      }
      catch (Exception e)
      {
        RzLogger.WriteLine(e.Message);
      }
      return success;
    }

    public bool Stop()
    {
      bool success = false;

      try
      {
        // The handler is detached before stopping, so the Closed event raised by Stop does not
        // start a reconnect.
        this._hub.Connection.Closed -= Connection_Closed;
        this._hub.Connection.Stop();
        success = true;
      }
      catch (Exception e)
      {
        RzLogger.WriteLine(e.Message);
      }
      finally
      {
        // Runs even when stopping throws, so the collection is always empty after Stop.
        this._devices.Clear();
      }

      return success;
    }

    void _OnDeviceLoading(ClientDevice device)
    {
      RzLogger.WriteLine("_OnDeviceLoading:" + device);

      // add if not exists
      if (!_devices.Contains(device))
      {
        // Adds the device and its resources only when Contains reports it absent, so a Loading and
        // then a Loaded for an equal device adds it once.
        _devices.Add(device);
        UtilityFunctions.AddDeviceResources(device);
      }


      if (OnDeviceLoading != null)
      {
        OnDeviceLoading(device);
      }
    }

    void _OnDeviceLoaded(ClientDevice device)
    {
      RzLogger.WriteLine("_OnDeviceLoaded:" + device);

      // add if not exists
      if (!_devices.Contains(device))
      {
        _devices.Add(device);
        UtilityFunctions.AddDeviceResources(device);
      }


      // Feedback and registration run on separate tasks so the hub callback is not held up. Their
      // order relative to each other and to OnDeviceLoaded is not fixed.
      Task.Factory.StartNew(() =>
      {
        BrisaRiaClientUI.Instance().AddDeviceToFeedback(device);
      });

      Task.Factory.StartNew(() =>
      {
        BrisaRiaClientUI.Instance().RegisterDevice(device);
      });

      OnDeviceLoaded?.Invoke(device);

    }

    void _OnDeviceRemoved(ClientDevice device)
    {
      RzLogger.WriteLine("_OnDeviceRemoved:" + device);


      // Removal and resource release happen for every device. Feedback removal and unregistering
      // are skipped for devices whose instance is a module.
      _devices.Remove(device);
      UtilityFunctions.RemoveDeviceResources(device);

      if (!DeviceHelper.GetDeviceInstance(device).IsModule)
      {
        Task.Factory.StartNew(() =>
        {
          BrisaRiaClientUI.Instance().RemoveDeviceFromFeedback(device);
        });

        Task.Factory.StartNew(() =>
        {
          BrisaRiaClientUI.Instance().UnRegisterDevice(device);
        });
      }


      if (OnDeviceRemoved != null)
      {
        OnDeviceRemoved(device);
      }

    }

    public async Task<int> DeviceCountAsync()
    {
      await this._hub.Connection.Start();
      // Opens the connection only for this call, asks the hub for the count, then stops the
      // connection again.
      int deviceCount = await _hubProx.Invoke<int>("DeviceCount");
      this._hub.Connection.Stop();
      return deviceCount;
    }


    public bool StopAccountHub()
    {
      return true;
    }
  }
}
