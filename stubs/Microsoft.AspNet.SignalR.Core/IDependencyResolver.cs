// Stand-in for Microsoft.AspNet.SignalR.IDependencyResolver (Microsoft.AspNet.SignalR.Core, not
// served by the registry): where the server looks up its services, e.g. the IHubActivator.
using System;

namespace Microsoft.AspNet.SignalR
{
    public interface IDependencyResolver
    {
        /// <summary>
        /// The service made by the last factory registered for serviceType, or null.
        /// </summary>
        object GetService(Type serviceType);

        /// <summary>
        /// Replaces what serviceType resolves to; the factory runs on every lookup.
        /// </summary>
        void Register(Type serviceType, Func<object> activator);
    }
}
