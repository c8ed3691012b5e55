// Stand-in for Microsoft.AspNet.SignalR.Hubs.IHubActivator (Microsoft.AspNet.SignalR.Core, not
// served by the registry): creates hub instances; register one with
// GlobalHost.DependencyResolver.Register(typeof(IHubActivator), ...) to replace the default.
namespace Microsoft.AspNet.SignalR.Hubs
{
    public interface IHubActivator
    {
        IHub Create(HubDescriptor descriptor);
    }
}
