using Common.Internal;

namespace Hub.DeviceDetection
{
	/// <summary>
	/// Helper class to store connection id's
	/// </summary>
	public class DeviceDetectionClient : HubClient
	{
		/// <summary>
		/// Only the connection id is kept; the client adds nothing to the HubClient base.
		/// </summary>
		public DeviceDetectionClient(string connectionid) : base(connectionid)
		{
		}
	}
}
