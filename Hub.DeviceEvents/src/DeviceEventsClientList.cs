/*
 * Defines a hub client built from a connection id, and a named thread-safe list type that holds
 * those clients with a logger.
 */
using Common.Internal;

namespace Hub.DeviceEvents
{
    public class DeviceEventsClient : HubClient
    {
        public DeviceEventsClient(string connectionid) : base(connectionid)
        {
        }
    }

    public class DeviceEventsClientList : ThreadSafeList<DeviceEventsClient>
    {
        public DeviceEventsClientList(ITextLogger logger) : base(logger)
        {
        }

        protected override string Name => "DeviceEventsClientList";
    }
}
