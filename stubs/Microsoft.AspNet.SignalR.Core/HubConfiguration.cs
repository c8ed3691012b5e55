// Stand-in for Microsoft.AspNet.SignalR.HubConfiguration (Microsoft.AspNet.SignalR.Core, not served
// by the registry): settings for MapSignalR.
namespace Microsoft.AspNet.SignalR
{
    public class HubConfiguration
    {
        /// <summary>
        /// Where the hub activator and connection manager come from; GlobalHost's resolver unless
        /// set, so registrations made there before MapSignalR apply.
        /// </summary>
        public IDependencyResolver Resolver { get; set; } = GlobalHost.DependencyResolver;
    }
}
