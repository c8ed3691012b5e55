namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// A client of one of the service's SignalR hubs (AccountsClient, DeviceEventsClient,
    /// DeviceDetectionClient, ApplicationEventsClient, LightingsHub...): Start opens its connection and
    /// blocks until it is open or has failed, Stop closes it. Both report success.
    /// </summary>
    public interface IHubClient
    {
        bool Start();

        bool Stop();
    }
}
