// Stand-in for the message bus of Microsoft.AspNet.SignalR.Core (not served by the registry): the
// live connections, each with the hubs it named and a queue of messages not yet fetched. Message
// ids come from one counter, so a connection's cursor ("C") is a plain number.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Microsoft.AspNet.SignalR.Infrastructure
{
    internal sealed class ConnectionRegistry
    {
        private readonly ConcurrentDictionary<string, ClientConnection> _connections =
            new ConcurrentDictionary<string, ClientConnection>(StringComparer.Ordinal);
        private long _lastMessageId;

        /// <summary>
        /// The id of the newest message; a connection that starts now waits for ids above it.
        /// </summary>
        public long LastMessageId => Interlocked.Read(ref _lastMessageId);

        internal long NextMessageId() => Interlocked.Increment(ref _lastMessageId);

        public ICollection<ClientConnection> Connections => _connections.Values;

        public ClientConnection Find(string connectionId)
        {
            ClientConnection connection;
            return connectionId != null && _connections.TryGetValue(connectionId, out connection) ? connection : null;
        }

        /// <summary>
        /// The connection with this id, made now if it is not there yet (created = true).
        /// </summary>
        public ClientConnection GetOrAdd(string connectionId, out bool created)
        {
            lock (_connections)
            {
                ClientConnection connection;
                if (_connections.TryGetValue(connectionId, out connection))
                {
                    created = false;
                    return connection;
                }
                connection = new ClientConnection(this, connectionId, LastMessageId);
                _connections[connectionId] = connection;
                created = true;
                return connection;
            }
        }

        public bool Remove(ClientConnection connection)
        {
            bool removed = ((ICollection<KeyValuePair<string, ClientConnection>>)_connections)
                .Remove(new KeyValuePair<string, ClientConnection>(connection.ConnectionId, connection));
            connection.End();
            return removed;
        }

        /// <summary>
        /// Queues a hub message for every connection of hubName, or for connectionId alone if it
        /// named hubName.
        /// </summary>
        public void Send(string hubName, string connectionId, string message)
        {
            if (connectionId != null)
            {
                ClientConnection connection = Find(connectionId);
                if (connection != null && connection.HasHub(hubName))
                    connection.Enqueue(message);
                return;
            }
            foreach (ClientConnection connection in _connections.Values)
            {
                if (connection.HasHub(hubName))
                    connection.Enqueue(message);
            }
        }
    }
}
