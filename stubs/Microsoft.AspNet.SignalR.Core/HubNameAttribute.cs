// Stand-in for Microsoft.AspNet.SignalR.Hubs.HubNameAttribute (Microsoft.AspNet.SignalR.Core, not
// served by the registry): the name clients use for a hub, instead of the class name.
using System;

namespace Microsoft.AspNet.SignalR.Hubs
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class HubNameAttribute : Attribute
    {
        public HubNameAttribute(string hubName)
        {
            if (string.IsNullOrEmpty(hubName))
                throw new ArgumentNullException(nameof(hubName));
            HubName = hubName;
        }

        public string HubName { get; }
    }
}
