// Stand-in for the hub dispatcher and transports of Microsoft.AspNet.SignalR.Core (not served by
// the registry): the SignalR 2 protocol as the client package Microsoft.AspNet.SignalR.Client 2.4.2
// speaks it, over the serverSentEvents and longPolling transports (negotiate says
// TryWebSockets=false). Requests, below the mapped path:
//   negotiate  -> {"ConnectionId","ConnectionToken","ProtocolVersion",timeouts...}
//   connect    -> longPolling: {"C":cursor,"S":1,"M":[]}; serverSentEvents: a stream of
//                 "data: initialized", the same init message, then "data: {"C":..,"M":[..]}" and
//                 "data: {}" keep-alives. The hubs' OnConnected runs once the init message is out.
//   reconnect  -> as connect from the client's messageId, hubs' OnReconnected
//   poll       -> longPolling: waits for messages after messageId, {"C":cursor,"M":[..]}
//   start      -> {"Response":"started"}
//   send       -> form data={"H":hub,"M":method,"A":[args],"I":id}; answers {"I":id,"R":result}
//                 or {"I":id,"E":error}
//   abort      -> ends the connection, hubs' OnDisconnected(true)
//   ping       -> {"Response":"pong"}
// A connection without an open request for DisconnectTimeout gets OnDisconnected(false).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Hubs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.AspNet.SignalR.Infrastructure
{
    /// <summary>
    /// Serves each SignalR request routed here by the last segment of its path. Connect, reconnect
    /// and poll look up or create the connection in a shared ConnectionRegistry, mark a transport
    /// request as open with BeginTransport, and release it with EndRequest. Messages queued on that
    /// registry are written to the client from a cursor. Send parses one invocation, creates a hub
    /// through the activator for that single call, invokes the method by reflection and disposes
    /// the hub. A five-second timer sweeps out connections that have had no open request for
    /// DisconnectTimeout. The registry comes from the resolver's ConnectionManager when there is
    /// one, so hubs' Clients and the connection manager share it.
    /// </summary>
    internal sealed class HubDispatcher : IDisposable
    {
        /// <summary>
        /// These timeouts are fixed here at SignalR's default values, whereas SignalR reads them
        /// from GlobalHost.Configuration, where a host can change them.
        /// </summary>
        private static readonly TimeSpan KeepAlive = TimeSpan.FromSeconds(10);
        private static readonly TimeSpan KeepAliveTimeout = TimeSpan.FromSeconds(20);
        private static readonly TimeSpan DisconnectTimeout = TimeSpan.FromSeconds(30);
        private static readonly TimeSpan ConnectionTimeout = TimeSpan.FromSeconds(110);
        private static readonly TimeSpan TransportConnectTimeout = TimeSpan.FromSeconds(5);
        private static readonly Version MinProtocol = new Version(1, 2);
        private static readonly Version MaxProtocol = new Version(2, 1);
        private static readonly UTF8Encoding Utf8 = new UTF8Encoding(false);

        private const string LongPolling = "longPolling";
        private const string ServerSentEvents = "serverSentEvents";

        private readonly IDependencyResolver _resolver;
        private readonly ConnectionRegistry _registry;
        private readonly Timer _sweep;

        public HubDispatcher(HubConfiguration configuration)
        {
            _resolver = configuration.Resolver ?? GlobalHost.DependencyResolver;
            _registry = (_resolver.GetService(typeof(IConnectionManager)) as ConnectionManager)?.Registry
                ?? new ConnectionRegistry();
            _sweep = new Timer(_ => Sweep(), null, TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(5));
        }

        public async Task ProcessRequest(IDictionary<string, object> env)
        {
            string path = ((string)env["owin.RequestPath"] ?? string.Empty).TrimEnd('/');
            string operation = path.Substring(path.LastIndexOf('/') + 1).ToLowerInvariant();
            Dictionary<string, string> query = ParseUrlEncoded((string)env["owin.RequestQueryString"]);

            if (operation == "ping")
            {
                await WriteJson(env, new JObject { ["Response"] = "pong" }).ConfigureAwait(false);
                return;
            }

            List<string> hubs;
            string error;
            if (!TryGetHubs(query, out hubs, out error))
            {
                await WriteText(env, 500, error).ConfigureAwait(false);
                return;
            }

            if (operation == "negotiate")
            {
                await Negotiate(env, query).ConfigureAwait(false);
                return;
            }

            string connectionId = GetValue(query, "connectionToken");
            Guid parsed;
            if (string.IsNullOrEmpty(connectionId) || !Guid.TryParse(connectionId, out parsed))
            {
                await WriteText(env, 400, "The connection id is in the incorrect format.").ConfigureAwait(false);
                return;
            }

            string transport = GetValue(query, "transport");
            // Requests for webSockets or foreverFrame get this 400 here, while SignalR serves both
            // transports.
            if (!string.Equals(transport, LongPolling, StringComparison.OrdinalIgnoreCase)
                && !string.Equals(transport, ServerSentEvents, StringComparison.OrdinalIgnoreCase))
            {
                await WriteText(env, 400, "Protocol error: Unknown transport.").ConfigureAwait(false);
                return;
            }
            bool eventStream = string.Equals(transport, ServerSentEvents, StringComparison.OrdinalIgnoreCase);

            switch (operation)
            {
                case "connect":
                    await Connect(env, connectionId, hubs, eventStream).ConfigureAwait(false);
                    break;
                case "reconnect":
                    await Reconnect(env, query, connectionId, hubs, eventStream).ConfigureAwait(false);
                    break;
                case "poll":
                    if (eventStream)
                        goto default;
                    await Poll(env, query, connectionId, hubs).ConfigureAwait(false);
                    break;
                case "start":
                    await Start(env, connectionId).ConfigureAwait(false);
                    break;
                case "send":
                    await Send(env, connectionId).ConfigureAwait(false);
                    break;
                case "abort":
                    await Abort(env, connectionId).ConfigureAwait(false);
                    break;
                default:
                    await WriteText(env, 400, "Protocol error: Unknown transport.").ConfigureAwait(false);
                    break;
            }
        }

        #region Requests

        private static Task Negotiate(IDictionary<string, object> env, Dictionary<string, string> query)
        {
            string connectionId = Guid.NewGuid().ToString("D");
            // ConnectionToken is the bare connection id, and later requests take their id straight
            // from it. SignalR instead sends a protected token holding the id and the user name,
            // and rejects tokens it cannot unprotect.
            var response = new JObject
            {
                ["Url"] = (string)env["owin.RequestPathBase"],
                // The token carries the connection id; the client sends it back on every request.
                ["ConnectionToken"] = connectionId,
                ["ConnectionId"] = connectionId,
                ["KeepAliveTimeout"] = KeepAliveTimeout.TotalSeconds,
                ["DisconnectTimeout"] = DisconnectTimeout.TotalSeconds,
                ["ConnectionTimeout"] = ConnectionTimeout.TotalSeconds,
                ["TryWebSockets"] = false,
                ["ProtocolVersion"] = GetProtocol(GetValue(query, "clientProtocol")),
                ["TransportConnectTimeout"] = TransportConnectTimeout.TotalSeconds,
                ["LongPollDelay"] = 0.0,
            };
            return WriteJson(env, response);
        }

        private async Task Connect(IDictionary<string, object> env, string connectionId, List<string> hubs, bool eventStream)
        {
            bool created;
            ClientConnection connection = _registry.GetOrAdd(connectionId, out created);
            connection.SetHubs(hubs);
            CancellationToken transport = connection.BeginTransport();
            try
            {
                long cursor = connection.InitialCursor;
                var init = new JObject { ["C"] = Cursor(cursor), ["S"] = 1, ["M"] = new JArray() };
                if (eventStream)
                {
                    StartEventStream(env);
                    await WriteEvent(env, "initialized").ConfigureAwait(false);
                    await WriteEvent(env, init.ToString(Formatting.None)).ConfigureAwait(false);
                    if (created)
                        await RaiseEvent(connection, hub => hub.OnConnected(), "OnConnected").ConfigureAwait(false);
                    await RunEventStream(env, connection, cursor, transport).ConfigureAwait(false);
                }
                else
                {
                    await WriteJson(env, init).ConfigureAwait(false);
                    if (created)
                        await RaiseEvent(connection, hub => hub.OnConnected(), "OnConnected").ConfigureAwait(false);
                }
            }
            finally
            {
                connection.EndRequest();
            }
        }

        private async Task Reconnect(IDictionary<string, object> env, Dictionary<string, string> query, string connectionId, List<string> hubs, bool eventStream)
        {
            bool created;
            ClientConnection connection = _registry.GetOrAdd(connectionId, out created);
            connection.SetHubs(hubs);
            CancellationToken transport = connection.BeginTransport();
            try
            {
                long cursor = ParseCursor(GetValue(query, "messageId"), connection);
                if (eventStream)
                {
                    StartEventStream(env);
                    await WriteEvent(env, "initialized").ConfigureAwait(false);
                    await RaiseEvent(connection, hub => hub.OnReconnected(), "OnReconnected").ConfigureAwait(false);
                    await RunEventStream(env, connection, cursor, transport).ConfigureAwait(false);
                }
                else
                {
                    await RaiseEvent(connection, hub => hub.OnReconnected(), "OnReconnected").ConfigureAwait(false);
                    await LongPoll(env, connection, cursor, transport).ConfigureAwait(false);
                }
            }
            finally
            {
                connection.EndRequest();
            }
        }

        private async Task Poll(IDictionary<string, object> env, Dictionary<string, string> query, string connectionId, List<string> hubs)
        {
            bool created;
            ClientConnection connection = _registry.GetOrAdd(connectionId, out created);
            CancellationToken transport = connection.BeginTransport();
            try
            {
                if (created)
                {
                    // The connection had timed out here; the client kept polling, so it comes back.
                    connection.SetHubs(hubs);
                    await RaiseEvent(connection, hub => hub.OnReconnected(), "OnReconnected").ConfigureAwait(false);
                }
                long cursor = ParseCursor(GetValue(query, "messageId"), connection);
                connection.Acknowledge(cursor);
                await LongPoll(env, connection, cursor, transport).ConfigureAwait(false);
            }
            finally
            {
                connection.EndRequest();
            }
        }

        private async Task Start(IDictionary<string, object> env, string connectionId)
        {
            ClientConnection connection = _registry.Find(connectionId);
            connection?.BeginRequest();
            try
            {
                await WriteJson(env, new JObject { ["Response"] = "started" }).ConfigureAwait(false);
            }
            finally
            {
                connection?.EndRequest();
            }
        }

        private async Task Send(IDictionary<string, object> env, string connectionId)
        {
            ClientConnection connection = _registry.Find(connectionId);
            connection?.BeginRequest();
            try
            {
                string body;
                using (var reader = new StreamReader((Stream)env["owin.RequestBody"], Utf8))
                    body = await reader.ReadToEndAsync().ConfigureAwait(false);
                string data = GetValue(ParseUrlEncoded(body), "data");

                JObject invocation;
                try
                {
                    invocation = JObject.Parse(data ?? string.Empty);
                }
                catch (JsonException ex)
                {
                    await WriteText(env, 400, "Invalid hub invocation: " + ex.Message).ConfigureAwait(false);
                    return;
                }

                JObject result = await Invoke(connectionId, invocation).ConfigureAwait(false);
                await WriteJson(env, result).ConfigureAwait(false);
            }
            finally
            {
                connection?.EndRequest();
            }
        }

        private async Task Abort(IDictionary<string, object> env, string connectionId)
        {
            ClientConnection connection = _registry.Find(connectionId);
            if (connection != null && _registry.Remove(connection))
                await RaiseEvent(connection, hub => hub.OnDisconnected(true), "OnDisconnected").ConfigureAwait(false);
            env["owin.ResponseStatusCode"] = 200;
            ((IDictionary<string, string[]>)env["owin.ResponseHeaders"])["Content-Length"] = new[] { "0" };
        }

        #endregion

        #region Transports

        private static void StartEventStream(IDictionary<string, object> env)
        {
            env["owin.ResponseStatusCode"] = 200;
            var headers = (IDictionary<string, string[]>)env["owin.ResponseHeaders"];
            headers["Content-Type"] = new[] { "text/event-stream" };
            headers["Cache-Control"] = new[] { "no-cache" };
        }

        /// <summary>
        /// Writes the messages after cursor as they come, and keep-alives in between, until the
        /// connection ends, a newer transport request replaces this one, the host stops or the
        /// client is gone.
        /// </summary>
        private static async Task RunEventStream(IDictionary<string, object> env, ClientConnection connection, long cursor, CancellationToken transport)
        {
            CancellationToken hostStopping = env.TryGetValue("owin.CallCancelled", out object value) && value is CancellationToken token ? token : CancellationToken.None;
            using (var stop = CancellationTokenSource.CreateLinkedTokenSource(transport, hostStopping))
            {
                try
                {
                    var messages = new List<string>();
                    while (!stop.IsCancellationRequested)
                    {
                        messages.Clear();
                        long next = connection.Take(cursor, messages);
                        if (messages.Count > 0)
                        {
                            cursor = next;
                            await WriteEvent(env, Batch(cursor, messages)).ConfigureAwait(false);
                            continue;
                        }

                        Task arrived = connection.WaitForMessages(cursor);
                        Task delay = Task.Delay(KeepAlive, stop.Token);
                        if (await Task.WhenAny(arrived, delay).ConfigureAwait(false) == delay && !stop.IsCancellationRequested)
                            await WriteEvent(env, "{}").ConfigureAwait(false);
                    }
                }
                catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is System.Net.HttpListenerException || ex is InvalidOperationException)
                {
                    // The client has gone; it reconnects or the disconnect timeout ends it.
                }
            }
        }

        private static async Task LongPoll(IDictionary<string, object> env, ClientConnection connection, long cursor, CancellationToken transport)
        {
            CancellationToken hostStopping = env.TryGetValue("owin.CallCancelled", out object value) && value is CancellationToken token ? token : CancellationToken.None;
            using (var stop = CancellationTokenSource.CreateLinkedTokenSource(transport, hostStopping))
            {
                Task arrived = connection.WaitForMessages(cursor);
                Task timeout = Task.Delay(ConnectionTimeout, stop.Token);
                await Task.WhenAny(arrived, timeout).ConfigureAwait(false);
            }
            var messages = new List<string>();
            cursor = connection.Take(cursor, messages);
            await WriteRaw(env, "application/json; charset=UTF-8", Batch(cursor, messages)).ConfigureAwait(false);
        }

        private static string Batch(long cursor, List<string> messages)
        {
            return "{\"C\":\"" + Cursor(cursor) + "\",\"M\":[" + string.Join(",", messages) + "]}";
        }

        #endregion

        #region Hubs

        /// <summary>
        /// Caller state, the "S" field of an invocation, is neither read nor sent back here,
        /// whereas SignalR carries that state to the hub and returns any changes in the response.
        /// </summary>
        private async Task<JObject> Invoke(string connectionId, JObject invocation)
        {
            string hubName = (string)invocation["H"];
            string methodName = (string)invocation["M"];
            JArray arguments = invocation["A"] as JArray ?? new JArray();
            var response = new JObject { ["I"] = invocation["I"]?.DeepClone() ?? JValue.CreateNull() };

            HubDescriptor descriptor = HubLocator.Find(hubName);
            if (descriptor == null)
            {
                response["E"] = string.Format("'{0}' Hub could not be resolved.", hubName);
                return response;
            }
            MethodInfo method = HubLocator.FindMethod(descriptor.HubType, methodName, arguments.Count);
            if (method == null)
            {
                response["E"] = string.Format("'{0}' method could not be resolved on hub '{1}' with {2} argument(s).", methodName, descriptor.Name, arguments.Count);
                return response;
            }

            IHub hub = null;
            try
            {
                hub = CreateHub(descriptor, connectionId);
                ParameterInfo[] parameters = method.GetParameters();
                var values = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    if (i < arguments.Count)
                        values[i] = arguments[i].ToObject(parameters[i].ParameterType, HubProtocol.Serializer);
                    else
                        values[i] = parameters[i].DefaultValue;
                }

                object result = method.Invoke(hub, values);
                if (result is Task task)
                {
                    await task.ConfigureAwait(false);
                    Type returnType = method.ReturnType;
                    result = returnType.IsGenericType && returnType.GetGenericTypeDefinition() == typeof(Task<>)
                        ? returnType.GetProperty("Result").GetValue(task)
                        : null;
                }
                if (result != null)
                    response["R"] = JToken.FromObject(result, HubProtocol.Serializer);
            }
            catch (Exception ex)
            {
                if (ex is TargetInvocationException && ex.InnerException != null)
                    ex = ex.InnerException;
                Trace.TraceError("Hub method {0}.{1} failed: {2}", descriptor.Name, methodName, ex);
                response["E"] = string.Format("There was an error invoking Hub method '{0}.{1}'.", descriptor.Name, methodName);
            }
            finally
            {
                hub?.Dispose();
            }
            return response;
        }

        private IHub CreateHub(HubDescriptor descriptor, string connectionId)
        {
            var activator = _resolver.GetService(typeof(IHubActivator)) as IHubActivator ?? new DefaultHubActivator(_resolver);
            IHub hub = activator.Create(descriptor);
            if (hub == null)
                throw new InvalidOperationException(string.Format("'{0}' Hub could not be created.", descriptor.Name));
            hub.Context = new HubCallerContext(connectionId);
            hub.Clients = new HubConnectionContext(_registry, descriptor.Name);
            return hub;
        }

        /// <summary>
        /// Runs a lifecycle event on a fresh instance of every hub the connection named.
        /// </summary>
        private async Task RaiseEvent(ClientConnection connection, Func<IHub, Task> call, string name)
        {
            foreach (string hubName in connection.Hubs)
            {
                HubDescriptor descriptor = HubLocator.Find(hubName);
                if (descriptor == null)
                    continue;
                IHub hub = null;
                try
                {
                    hub = CreateHub(descriptor, connection.ConnectionId);
                    await (call(hub) ?? Task.FromResult(0)).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    Trace.TraceError("{0} of hub {1} failed for {2}: {3}", name, hubName, connection.ConnectionId, ex);
                }
                finally
                {
                    hub?.Dispose();
                }
            }
        }

        /// <summary>
        /// Connections with no open request for DisconnectTimeout are gone.
        /// </summary>
        private void Sweep()
        {
            DateTime now = DateTime.UtcNow;
            foreach (ClientConnection connection in _registry.Connections.ToList())
            {
                if (connection.IsActive || now - connection.LastActiveUtc < DisconnectTimeout)
                    continue;
                if (_registry.Remove(connection))
                {
                    var _ = RaiseEvent(connection, hub => hub.OnDisconnected(false), "OnDisconnected");
                }
            }
        }

        private static bool TryGetHubs(Dictionary<string, string> query, out List<string> hubs, out string error)
        {
            hubs = new List<string>();
            error = null;
            string connectionData = GetValue(query, "connectionData");
            if (string.IsNullOrEmpty(connectionData))
                return true;
            JArray data;
            try
            {
                data = JArray.Parse(connectionData);
            }
            catch (JsonException)
            {
                error = "Invalid connection data.";
                return false;
            }
            foreach (JObject item in data.OfType<JObject>())
            {
                string name = (string)item.Properties().FirstOrDefault(p => string.Equals(p.Name, "name", StringComparison.OrdinalIgnoreCase))?.Value;
                HubDescriptor descriptor = HubLocator.Find(name);
                if (descriptor == null)
                {
                    error = string.Format("'{0}' Hub could not be resolved.", name);
                    return false;
                }
                hubs.Add(descriptor.Name);
            }
            return true;
        }

        #endregion

        #region Helpers

        private static string GetProtocol(string clientProtocol)
        {
            Version version;
            if (!Version.TryParse(clientProtocol ?? string.Empty, out version) || version < MinProtocol)
                return MinProtocol.ToString();
            if (version > MaxProtocol)
                return MaxProtocol.ToString();
            return clientProtocol;
        }

        private static string Cursor(long cursor)
        {
            return cursor.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        private static long ParseCursor(string messageId, ClientConnection connection)
        {
            long cursor;
            return long.TryParse(messageId, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out cursor)
                ? cursor
                : connection.InitialCursor;
        }

        private static string GetValue(Dictionary<string, string> values, string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : null;
        }

        private static Dictionary<string, string> ParseUrlEncoded(string text)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrEmpty(text))
                return values;
            foreach (string part in text.Split('&'))
            {
                if (part.Length == 0)
                    continue;
                int equals = part.IndexOf('=');
                string key = Decode(equals < 0 ? part : part.Substring(0, equals));
                string value = equals < 0 ? string.Empty : Decode(part.Substring(equals + 1));
                if (!values.ContainsKey(key))
                    values[key] = value;
            }
            return values;
        }

        private static string Decode(string value)
        {
            return Uri.UnescapeDataString(value.Replace('+', ' '));
        }

        private static Task WriteJson(IDictionary<string, object> env, JObject value)
        {
            return WriteRaw(env, "application/json; charset=UTF-8", value.ToString(Formatting.None));
        }

        private static Task WriteText(IDictionary<string, object> env, int status, string text)
        {
            Trace.TraceWarning("SignalR request {0} answered {1}: {2}", env["owin.RequestPath"], status, text);
            env["owin.ResponseStatusCode"] = status;
            return WriteRaw(env, "text/plain; charset=UTF-8", text);
        }

        private static async Task WriteRaw(IDictionary<string, object> env, string contentType, string text)
        {
            byte[] bytes = Utf8.GetBytes(text);
            var headers = (IDictionary<string, string[]>)env["owin.ResponseHeaders"];
            headers["Content-Type"] = new[] { contentType };
            headers["Cache-Control"] = new[] { "no-cache" };
            headers["Content-Length"] = new[] { bytes.Length.ToString(System.Globalization.CultureInfo.InvariantCulture) };
            await ((Stream)env["owin.ResponseBody"]).WriteAsync(bytes, 0, bytes.Length).ConfigureAwait(false);
        }

        private static async Task WriteEvent(IDictionary<string, object> env, string data)
        {
            var body = (Stream)env["owin.ResponseBody"];
            byte[] bytes = Utf8.GetBytes("data: " + data + "\n\n");
            await body.WriteAsync(bytes, 0, bytes.Length).ConfigureAwait(false);
            await body.FlushAsync().ConfigureAwait(false);
        }

        #endregion

        public void Dispose()
        {
            _sweep.Dispose();
            foreach (ClientConnection connection in _registry.Connections.ToList())
                connection.End();
        }
    }
}
