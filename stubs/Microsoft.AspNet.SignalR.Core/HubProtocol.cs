// Stand-in for the JSON settings of Microsoft.AspNet.SignalR.Core (not served by the registry):
// the serializer for hub arguments and results, Newtonsoft.Json defaults as the client uses.
using Newtonsoft.Json;

namespace Microsoft.AspNet.SignalR.Infrastructure
{
    internal static class HubProtocol
    {
        public static readonly JsonSerializer Serializer = new JsonSerializer();
    }
}
