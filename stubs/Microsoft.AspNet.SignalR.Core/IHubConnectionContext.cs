// Stand-in for Microsoft.AspNet.SignalR.Hubs.IHubConnectionContext<T> (Microsoft.AspNet.SignalR.Core,
// not served by the registry): the clients of one hub. With T = dynamic, any method called on All
// or Client(id) is sent to those clients as a hub message.
namespace Microsoft.AspNet.SignalR.Hubs
{
    public interface IHubConnectionContext<T>
    {
        /// <summary>
        /// Every connection that named this hub when it connected.
        /// </summary>
        T All { get; }

        /// <summary>
        /// One connection; calls reach it only if it named this hub when it connected.
        /// </summary>
        T Client(string connectionId);
    }
}
