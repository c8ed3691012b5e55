// Stand-in for Microsoft.AspNet.SignalR.GlobalHost (Microsoft.AspNet.SignalR.Core, not served by
// the registry): the process-wide resolver and the connection manager taken from it.
using Microsoft.AspNet.SignalR.Infrastructure;

namespace Microsoft.AspNet.SignalR
{
    public static class GlobalHost
    {
        private static readonly IDependencyResolver _resolver = new DefaultDependencyResolver();

        public static IDependencyResolver DependencyResolver => _resolver;

        public static IConnectionManager ConnectionManager => (IConnectionManager)_resolver.GetService(typeof(IConnectionManager));
    }
}
