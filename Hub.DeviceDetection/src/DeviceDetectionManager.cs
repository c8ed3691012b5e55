/*
 * Relays device detection events to SignalR clients. The constructor subscribes to the detector's
 * loading, loaded and post-removal events, and each handler broadcasts the device to all clients
 * through the hub context. Hub lifecycle calls keep the client list current, and a new connection
 * is also sent the known devices.
 */
using System;
using System.Linq;
using Common.Internal;
using Contract.Common;
using Microsoft.AspNet.SignalR;
using Common.DeviceDetection;

namespace Hub.DeviceDetection
{
	public class DeviceDetectionManager : IHubManager<DeviceDetectionManager>
	{
		private readonly ITextLogger _logger;

		/// <summary>
		/// Null until the first OnConnected assigns it, so handlers that run before then only log
		/// and send nothing.
		/// </summary>
		private IHubContext _context = null;

		private readonly IDeviceDetection _detectmanager;

		private readonly IThreadSafeList<DeviceDetectionClient> _clients;

		private readonly IThreadSafeList<ConnectedDevice> _devices;

		public DeviceDetectionManager(ITextLogger logger,
			IDeviceDetection detectmanager,
			IThreadSafeList<DeviceDetectionClient> clients,
			IThreadSafeList<ConnectedDevice> devices)
		{
			this._logger = logger;
			this._detectmanager = detectmanager;
			this._clients = clients;
			this._devices = devices;

			// Handlers are attached once here and are never detached in this class.
			this._detectmanager.DeviceLoading += DeviceLoading;
			this._detectmanager.DeviceLoaded += DeviceLoaded;
			this._detectmanager.PostDeviceRemoved += DeviceRemoved;
		}


		public void OnConnected(string connectionid)
		{
			_context = GlobalHost.ConnectionManager.GetHubContext<DeviceDetectionHub>();

			this._clients?.Add(new DeviceDetectionClient(connectionid));
			if (_devices.Count > 0)
			{
				// Sends each device already in the list only to the new connection, through the
				// single-client DeviceLoaded overload, so a late joiner sees the current state.
				foreach (var device in _devices.List)
				{
					DeviceLoaded(connectionid, new DeviceDetection_EventArgs(device.Device));
				}
			}
		}


		public void OnDisconnected(bool stopCalled, string connectionid)
		{
			// A new object carrying the same id is passed, so the entry is found only if the list
			// matches entries by connection id rather than by reference.
			this._clients?.Remove(new DeviceDetectionClient(connectionid));
		}


		public void OnReconnected(string connectionid)
		{
			// Adds the id again without checking for an existing entry and without replaying
			// devices.
			this._clients?.Add(new DeviceDetectionClient(connectionid));
		}


		public void DeviceLoading(DeviceDetection_EventArgs args)
		{
			_logger.Debug("Sending DeviceLoading event to {0} client/s Device {1}",
				_clients?.Count, args.Device);
			_context?.Clients.All.OnDeviceLoading(args.Device);
		}

		public void DeviceLoaded(DeviceDetection_EventArgs args)
		{
			_logger.Debug("Sending DeviceLoaded event to {0} client/s Device {1}",
				_clients?.Count, args.Device);
			_context?.Clients.All.OnDeviceLoaded(args.Device);
		}

		public void DeviceLoaded(string connectionid, DeviceDetection_EventArgs args)
		{
			_logger.Debug("Sending OnDeviceLoaded event to {0} client Device {1}",
				connectionid, args.Device);
			_context?.Clients.Client(connectionid).OnDeviceLoaded(args.Device);
		}

		public void DeviceRemoved(DeviceDetection_EventArgs args)
		{
			_logger.Debug("Sending OnDeviceRemoved event to {0} client/s Device {1}",
				_clients?.Count, args.Device);
			_context?.Clients.All.OnDeviceRemoved(args.Device);
		}
	}
}
