// Stand-in for the client proxy of Microsoft.AspNet.SignalR.Core (not served by the registry): a
// dynamic object on which every method call becomes a hub message {"H":hub,"M":method,"A":[args]}
// queued for the addressed connections. The call returns a finished Task (faulted if an argument
// cannot be serialized).
using System;
using System.Diagnostics;
using System.Dynamic;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Infrastructure;
using Newtonsoft.Json.Linq;

namespace Microsoft.AspNet.SignalR.Hubs
{
    internal sealed class ClientProxy : DynamicObject
    {
        private readonly ConnectionRegistry _registry;
        private readonly string _hubName;
        private readonly string _connectionId;

        /// <param name="connectionId">null for every connection of the hub.</param>
        public ClientProxy(ConnectionRegistry registry, string hubName, string connectionId)
        {
            _registry = registry;
            _hubName = hubName;
            _connectionId = connectionId;
        }

        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            result = Invoke(binder.Name, args);
            return true;
        }

        private Task Invoke(string method, object[] args)
        {
            try
            {
                var arguments = new JArray();
                foreach (object arg in args ?? new object[0])
                    arguments.Add(arg == null ? JValue.CreateNull() : JToken.FromObject(arg, HubProtocol.Serializer));

                var message = new JObject
                {
                    ["H"] = _hubName,
                    ["M"] = method,
                    ["A"] = arguments,
                };
                _registry.Send(_hubName, _connectionId, message.ToString(Newtonsoft.Json.Formatting.None));
                return Task.FromResult(0);
            }
            catch (Exception ex)
            {
                // An argument that cannot be written as JSON fails this call only, as a faulted
                // Task; the caller raising the event goes on.
                Trace.TraceError("Sending {0}.{1} failed: {2}", _hubName, method, ex);
                var failed = new TaskCompletionSource<object>();
                failed.SetException(ex);
                return failed.Task;
            }
        }
    }
}
