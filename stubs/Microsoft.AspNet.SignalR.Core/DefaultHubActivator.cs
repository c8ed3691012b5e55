// Stand-in for the default hub activator of Microsoft.AspNet.SignalR.Core (not served by the
// registry): the resolver's registration for the hub type if any, else the public parameterless
// constructor.
using System;
using Microsoft.AspNet.SignalR.Hubs;

namespace Microsoft.AspNet.SignalR
{
    internal sealed class DefaultHubActivator : IHubActivator
    {
        private readonly IDependencyResolver _resolver;

        public DefaultHubActivator(IDependencyResolver resolver)
        {
            _resolver = resolver;
        }

        public IHub Create(HubDescriptor descriptor)
        {
            if (descriptor == null)
                throw new ArgumentNullException(nameof(descriptor));
            if (descriptor.HubType == null)
                return null;
            return _resolver.GetService(descriptor.HubType) as IHub
                ?? Activator.CreateInstance(descriptor.HubType) as IHub;
        }
    }
}
