/*
 * Connection lifecycle callbacks keyed by connection id; OnDisconnected also receives the
 * stopCalled flag.
 */
namespace Common.Internal
{
    public interface IHubManager<T>
    {
        void OnConnected(string connectionid);
        void OnDisconnected(bool stopCalled, string connectionid);
        void OnReconnected(string connectionid);
    }
}
