/*
 * SignalR hub that defines no client-callable methods: each connect, disconnect and reconnect is
 * forwarded with the caller's connection id to the shared manager, then handed to the base hub.
 */
using System.Threading.Tasks;
using Common.Internal;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;

namespace Hub.DeviceDetection
{
	[HubName("DeviceDetectionHub")]
	public class DeviceDetectionHub : Microsoft.AspNet.SignalR.Hub
	{
		private readonly ITextLogger _logger;

		private readonly IHubManager<DeviceDetectionManager> _manager;


		public DeviceDetectionHub(ITextLogger logger,
			IHubManager<DeviceDetectionManager> manager)
		{
			this._logger = logger;
			this._manager = manager;
		}

		public override Task OnConnected()
		{
			// The null-conditional call means the base lifecycle handling still runs when no
			// manager was injected.
			this._manager?.OnConnected(Context.ConnectionId);
			return base.OnConnected();
		}

		public override Task OnDisconnected(bool stopCalled)
		{
			this._manager?.OnDisconnected(stopCalled, Context.ConnectionId);
			return base.OnDisconnected(stopCalled);
		}

		public override Task OnReconnected()
		{
			this._manager?.OnReconnected(Context.ConnectionId);
			return base.OnReconnected();
		}
	}
}
