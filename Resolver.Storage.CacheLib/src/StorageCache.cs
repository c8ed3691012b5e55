/*
 * A generic, thread-safe key-value cache that stores clones of the values it is given and hands
 * out clones on read, so callers do not share instances with the stored entries. Subclasses reach
 * it through the protected Add, Set, Get and Delete methods, which log failures instead of
 * throwing. When built with accounts, it empties itself each time the user-settings load event
 * fires.
 */
using System;
using System.Collections.Concurrent;

using Common.Internal;
using Common.BrisaRia.Accounts;

using Contract.Central;

namespace Resolver.Storage.CacheLib
{
    public class StorageCache<K, V> where V : ICloneable
    {
        /// <summary>
        /// Holds the cloned values written by Add and Set; subclasses may read or change it
        /// directly.
        /// </summary>
        protected ConcurrentDictionary<K, V> _cache = null;
        private readonly ITextLogger _logger = null;
        protected IAccounts _accounts;

        public StorageCache(ITextLogger logger)
        {
            _logger = logger;
            _cache = new ConcurrentDictionary<K, V>();
        }

        public StorageCache(ITextLogger logger, IAccounts accounts)
        {
            _cache = new ConcurrentDictionary<K, V>();
            _logger = logger;
            _accounts = accounts;
            // Every user-settings load clears all entries, so cached values do not outlive a
            // settings reload.
            _accounts.OnInitLoadUserSettings += _accounts_OnInitLoadUserSettings;
        }

        /// <summary>
        /// The status argument is ignored; the cache is cleared for any status.
        /// </summary>
        private void _accounts_OnInitLoadUserSettings(UserSettingsChangedEnum status)
        {
            _cache?.Clear();
            _logger.Info(string.Format("{0} cache cleared.", typeof(V).FullName));
        }

        /// <summary>
        /// Replaces an existing key by removing and then adding it. If another thread adds the same
        /// key between those steps, TryAdd fails and only an error is logged.
        /// </summary>
        protected void Add(K key, V value)
        {
            if (_cache?.ContainsKey(key) ?? false)
            {
                V removedValue;
                if (_cache?.TryRemove(key, out removedValue) == false)
                {
                    _logger.Error(string.Format("{0} failed to remove {1}.", typeof(V).FullName, key));
                }
            }

            if (_cache?.TryAdd(key, (V) value.Clone()) == false)
            {
                _logger.Error(string.Format("{0} failed to add {1}.", typeof(V).FullName, key));
            }
        }

        /// <summary>
        /// A missing key is logged as an error and is not thrown.
        /// </summary>
        protected void Delete(K key)
        {
            if (_cache?.ContainsKey(key) ?? false)
            {
                V value;
                if (_cache?.TryRemove(key, out value) == false)
                {
                    _logger.Error(string.Format("{0} failed to remove {1}.", typeof(V).FullName, key));
                    return;
                }
            }
            else
            {
                _logger.Error(string.Format("{0} failed to remove {1}.", typeof(V).FullName, key));
            }
        }

        /// <summary>
        /// On a miss, value is default(V) and the result is false.
        /// </summary>
        protected bool Get(K key, out V value)
        {
            value = default(V);
            V cachedValue = default(V);
            if (_cache?.ContainsKey(key) ?? false)
            {
                if (_cache?.TryGetValue(key, out cachedValue) ?? false)
                {
                    value = (V) cachedValue.Clone();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// If removing the old entry fails, the new value is not added and an error is logged.
        /// </summary>
        protected void Set(K key, V value)
        {
            if (_cache?.ContainsKey(key) ?? false)
            {
                V cachedValue;
                if (_cache?.TryRemove(key, out cachedValue) ?? false)
                {
                    if (_cache?.TryAdd(key, (V) value.Clone()) == false)
                    {
                        _logger.Error(string.Format("{0} failed to add {1}.", typeof(V).FullName, key));
                        return;
                    }
                }
                else
                {
                    _logger.Error(string.Format("{0} failed to remove {1}.", typeof(V).FullName, key));
                    return;
                }
            }
            else
            {
                this.Add(key, value);
            }
        }
    }
}
