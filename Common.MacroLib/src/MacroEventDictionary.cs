using Common.Internal;
using System;
using System.Linq;
using System.Collections.Concurrent;

namespace Common.MacroLib
{
    /// <summary>
    /// Implements a macro event dictionary
    /// </summary>
    public class MacroEventDictionary
    {
        /// <summary>
        /// The event data dictionary
        /// </summary>
        private ConcurrentDictionary<Guid, MacroEventData> _collection;

        /// <summary>
        /// The logger
        /// </summary>
        private readonly ITextLogger _logger;

        /// <summary>
        /// Public constructor
        /// </summary>
        /// <param name="logger"></param>
        public MacroEventDictionary(ITextLogger logger)
        {
            _logger = logger;

            // Thread-safe store of recorded macro events keyed by GUID.
            _collection = new ConcurrentDictionary<Guid, MacroEventData>();
            _collection.Clear();
        }
        
        /// <summary>
        /// Adds a key to the dictionary
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="data"></param>
        public void Add(Guid guid, MacroEventData data)
        {
            // check if it exists
            if (_collection.Keys.Contains(guid) != true)
            {
                if (_collection.TryAdd(guid, data))
                {
                    _logger.Debug($"Successfully added: {guid} to collection");
                }
                else
                {
                    _logger.Error($"Failed to add: {guid} to collection");
                }
            }
        }

        /// <summary>
        /// Removes the GUID from the dictionary
        /// </summary>
        /// <param name="guid"></param>
        public void Remove(Guid guid)
        {
            // check if it exists
            if (_collection.Keys.Contains(guid))
            {
                MacroEventData data;
                // Another thread may remove the key between the check and this call, in which case
                // the failure branch logs an error.
                if (_collection.TryRemove(guid, out data))
                {

                    _logger.Debug($"Successfully removed: {guid} from collection");
                }
                else
                {
                    _logger.Error($"Failed to remove: {guid} from collection");
                }
            }
        }
        
        /// <summary>
        /// Returns the number of items in the dictionary
        /// </summary>
        public int Count
        {
            get
            {
                var items = _collection.Count;
                _logger.Debug($"{items} items");

                return items;
            }
        }

        /// <summary>
        /// Copies the stored data into data and returns true on a hit; on a miss data keeps
        /// whatever the caller passed in.
        /// </summary>
        public bool GetMacroEventData(Guid guid, ref MacroEventData data)
        {
            // check if it exists
            if (_collection.Keys.Contains(guid))
            {
                MacroEventData dataToGet;

                if (_collection.TryGetValue(guid, out dataToGet))
                {
                    data = dataToGet;

                    _logger.Debug($"Successfully retrieved: {guid} to collection");
                    return true;
                }
                else
                {
                    _logger.Error($"Failed to take: {guid} to collection");
                    return false;
                }
            }

            // Unknown GUIDs return false without logging.
            return false;
        }

        /// <summary>
        /// Checks if the GUID exists in the dictionary
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public bool Exists(Guid guid)
        {
            // check if it exists
            if (_collection.Keys.Contains(guid))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks if the given data is part of the dictionary
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Guid Exists(MacroEventData data)
        {
            // check if it exists
            if (_collection.Values.Contains(data))
            {
                return _collection.FirstOrDefault(x => Equals(x.Value, data)).Key;
            }
            else
            {
                // Guid.Empty means "not found"; callers must not store events under Guid.Empty.
                return Guid.Empty;
            }
        }
    }
}
