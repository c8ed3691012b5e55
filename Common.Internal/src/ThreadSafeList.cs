/*
 * Keeps a set of distinct items, using the keys of a concurrent dictionary whose byte values are
 * ignored. Add and Remove first check membership, then attempt the atomic dictionary operation and
 * report the outcome at Debug or Error level through the injected logger. Subclasses override Name
 * to label those log messages, and Count also logs each time it is read.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Common.Internal
{
    public abstract class ThreadSafeList<TClass> : IThreadSafeList<TClass> where TClass : class
    {
        private readonly ITextLogger _logger;
        private ConcurrentDictionary<TClass, byte> _collection;

        public ThreadSafeList(ITextLogger logger)
        {
            _logger = logger;

            _collection = new ConcurrentDictionary<TClass, byte>();
            _collection.Clear();
        }

        public void Add(TClass item)
        {
            // Membership uses the item's Equals and GetHashCode, so two HubClient objects that
            // share a ConnectionId count as one. A duplicate returns here without any log.
            if (_collection.Keys.Contains(item))
            {
                return;
            }


            var bResult = _collection.TryAdd(item, 0x00);
            if (bResult)
            {
                _logger.Debug($"Successfully added: {item} to: {Name} collection");
            }
            else
            {
                // TryAdd returns false only if the same item was added between the check above and
                // this call.
                _logger.Error($"Failed to add: {item} to {Name}: collection");
            }
        }

        public void Remove(TClass item)
        {
            // An item that is absent is ignored and nothing is logged.
            if (_collection.Keys.Contains(item))
            {
                var byteVal = (byte)0;
                var bResult = _collection.TryRemove(item, out byteVal);
                if (bResult)
                {
                    _logger.Debug($"Successfully removed: {item} from: {Name} collection");
                }
                else
                {
                    _logger.Error($"Failed to remove: {item} from: {Name} collection");
                }
            }
        }

        public int Count
        {
            get
            {
                var count = _collection.Count;
                _logger.Debug($"{count} {Name} items");
                return count;
            }
        }

        public IEnumerable<TClass> List
        {
            get
            {

                // ConcurrentDictionary.Keys returns a snapshot copy, so later adds and removes do
                // not show up in a view obtained earlier.
                return this._collection.Keys;
            }
        }

        /// <summary>
        /// This placeholder appears in log messages when a subclass does not override Name.
        /// </summary>
        protected virtual string Name => "<undefined>";
    }
}
