/*
 * Thread-safe list of hub client records that passes the logger to its base and reports its class
 * name as Name.
 */
using System.Collections.Generic;
using Common.Internal;

namespace Hub.DeviceDetection
{
	/// <summary>
	/// List storing DeviceDetectionClient objects
	/// </summary>
	public class DeviceDetectionClientList : ThreadSafeList<DeviceDetectionClient>
	{
		public DeviceDetectionClientList(ITextLogger logger) : base(logger)
		{
		}

		protected override string Name =>
			nameof(DeviceDetectionClientList);
	}
}
