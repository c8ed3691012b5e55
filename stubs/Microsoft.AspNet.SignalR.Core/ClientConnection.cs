// Stand-in for a transport connection of Microsoft.AspNet.SignalR.Core (not served by the
// registry): one client connection, its hubs, its pending messages and its open transport request.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.AspNet.SignalR.Infrastructure
{
    internal sealed class ClientConnection
    {
        // Messages stay queued after they were sent on an event stream, so a reconnect with an
        // older cursor gets them again; only this many are kept.
        private const int MaxQueued = 1000;

        private readonly ConnectionRegistry _registry;
        private readonly object _lock = new object();
        private readonly List<KeyValuePair<long, string>> _queue = new List<KeyValuePair<long, string>>();
        private TaskCompletionSource<bool> _arrived = NewSignal();
        private HashSet<string> _hubs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly CancellationTokenSource _ended = new CancellationTokenSource();
        private CancellationTokenSource _transport;
        private int _activeRequests;
        private long _lastActiveTicks = DateTime.UtcNow.Ticks;

        public ClientConnection(ConnectionRegistry registry, string connectionId, long cursor)
        {
            _registry = registry;
            ConnectionId = connectionId;
            InitialCursor = cursor;
        }

        public string ConnectionId { get; }

        /// <summary>
        /// The cursor at creation: messages queued from then on have higher ids.
        /// </summary>
        public long InitialCursor { get; }

        /// <summary>
        /// Cancelled when the connection is removed (abort, disconnect timeout).
        /// </summary>
        public CancellationToken Ended => _ended.Token;

        public bool IsActive => Volatile.Read(ref _activeRequests) > 0;

        public DateTime LastActiveUtc => new DateTime(Interlocked.Read(ref _lastActiveTicks), DateTimeKind.Utc);

        public IList<string> Hubs
        {
            get
            {
                lock (_lock)
                    return new List<string>(_hubs);
            }
        }

        public void SetHubs(IEnumerable<string> hubs)
        {
            lock (_lock)
                _hubs = new HashSet<string>(hubs, StringComparer.OrdinalIgnoreCase);
        }

        public bool HasHub(string hubName)
        {
            lock (_lock)
                return _hubs.Contains(hubName);
        }

        public void Enqueue(string message)
        {
            TaskCompletionSource<bool> arrived;
            lock (_lock)
            {
                // Taken under the lock, so ids rise in queue order.
                _queue.Add(new KeyValuePair<long, string>(_registry.NextMessageId(), message));
                if (_queue.Count > MaxQueued)
                    _queue.RemoveRange(0, _queue.Count - MaxQueued);
                arrived = _arrived;
                _arrived = NewSignal();
            }
            arrived.TrySetResult(true);
        }

        /// <summary>
        /// Adds the messages after cursor to into and returns the new cursor (cursor if none).
        /// </summary>
        public long Take(long cursor, List<string> into)
        {
            lock (_lock)
            {
                foreach (var entry in _queue)
                {
                    if (entry.Key > cursor)
                    {
                        into.Add(entry.Value);
                        cursor = entry.Key;
                    }
                }
                return cursor;
            }
        }

        /// <summary>
        /// The client has these messages (a long poll sent its cursor): they need not be kept.
        /// </summary>
        public void Acknowledge(long cursor)
        {
            lock (_lock)
                _queue.RemoveAll(entry => entry.Key <= cursor);
        }

        /// <summary>
        /// Finishes when a message after cursor is queued (at once if there is one already).
        /// </summary>
        public Task WaitForMessages(long cursor)
        {
            lock (_lock)
            {
                if (_queue.Count > 0 && _queue[_queue.Count - 1].Key > cursor)
                    return Task.FromResult(true);
                return _arrived.Task;
            }
        }

        /// <summary>
        /// A transport request (connect, reconnect, poll) starts; the token ends when a newer one
        /// replaces it or the connection ends.
        /// </summary>
        public CancellationToken BeginTransport()
        {
            Interlocked.Increment(ref _activeRequests);
            var transport = CancellationTokenSource.CreateLinkedTokenSource(_ended.Token);
            CancellationTokenSource previous = Interlocked.Exchange(ref _transport, transport);
            Cancel(previous);
            return transport.Token;
        }

        /// <summary>
        /// Any request for the connection (transport, send, start) starts.
        /// </summary>
        public void BeginRequest()
        {
            Interlocked.Increment(ref _activeRequests);
        }

        public void EndRequest()
        {
            Interlocked.Exchange(ref _lastActiveTicks, DateTime.UtcNow.Ticks);
            Interlocked.Decrement(ref _activeRequests);
        }

        public void End()
        {
            Cancel(_ended);
        }

        private static void Cancel(CancellationTokenSource source)
        {
            try
            {
                source?.Cancel();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private static TaskCompletionSource<bool> NewSignal()
        {
            return new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        }
    }
}
