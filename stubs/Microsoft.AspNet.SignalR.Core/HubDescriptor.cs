// Stand-in for Microsoft.AspNet.SignalR.Hubs.HubDescriptor (Microsoft.AspNet.SignalR.Core, not
// served by the registry): a hub's name and type, handed to IHubActivator.Create.
using System;

namespace Microsoft.AspNet.SignalR.Hubs
{
    public class HubDescriptor
    {
        /// <summary>
        /// The [HubName] value, or the class name without one.
        /// </summary>
        public virtual string Name { get; set; }

        public virtual Type HubType { get; set; }
    }
}
