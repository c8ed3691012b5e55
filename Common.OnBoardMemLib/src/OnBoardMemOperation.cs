/*
 * Tracks one onboard-memory request as per-kind counters of outstanding sub-operations, plus a
 * success flag and an optional copy of mappings. Callers raise a counter with Add when they issue
 * work and lower it with Remove as each piece finishes. HasCompleted turns true once every counter
 * is back at zero, and SetFail records that some piece went wrong. Counter, flag and mappings
 * access all take one private lock, which Lock also hands out so callers can group several calls.
 */
namespace Common.OnBoardMemLib
{
    using System;
    using Contract.MappingsLib;

    public class OnBoardMemOperation
    {
        /// <summary>
        /// Guards the counters, _success and _mappings; Guid is read and written without it.
        /// </summary>
        object _lock;
        int _id;
        /// <summary>
        /// Starts true, and only SetFail changes it, so once false it stays false for this
        /// instance.
        /// </summary>
        bool _success;
        readonly OperationTypes _operationType;
        /// <summary>
        /// Pending counts per kind; they start at zero and only Add and Remove change them.
        /// </summary>
        int _addProfile;
        int _deleteProfile;
        int _setDpi;
        int _setDpiStages;
        int _setLedBrightness;
        int _setMappings;
        int _addMacro;
        int _removeMacro;
        int _reset;
        Mappings _mappings;

        public OnBoardMemOperation(int id, Guid guid, OperationTypes type)
        {
            _lock = new object();

            _id = id;
            _success = true;
            Guid = guid;
            _operationType = type;

            _addProfile = 0;
            _deleteProfile = 0;
            _setDpi = 0;
            _setDpiStages = 0;
            _setLedBrightness = 0;
            _setMappings = 0;
            _addMacro = 0;
            _removeMacro = 0;
            _reset = 0;

            _mappings = null;
        }

        /// <summary>
        /// Lets callers hold the same lock across several calls, such as a Remove followed by
        /// HasCompleted, so no other thread changes counters in between.
        /// </summary>
        public object Lock => _lock;

        public bool HasCompleted()
        {
            lock (_lock)
            {
                // The bitwise OR of the counters is zero only when each one is zero; e.g. _setDpi
                // at 2 and the rest at 0 gives 2, so the result is false.
                return (_addProfile | _deleteProfile | _setDpi | _setDpiStages |
                        _setLedBrightness | _setMappings | _addMacro |
                        _removeMacro | _reset) == 0;
            }
        }

        public int Id => _id;

        public Guid Guid { get; set; }

        public OperationTypes Type => _operationType;

        public Mappings Mappings
        {
            get
            {
                lock(_lock)
                {
                    if(_mappings == null)
                    {
                        return _mappings;
                    }

                    // Builds a new Mappings on each read and rebuilds every entry through the
                    // Mapping constructor, so changing the returned list does not alter the stored
                    // one; returns null until a value has been set.
                    var mappings = new Mappings { Device = _mappings.Device, Profile = _mappings.Profile };
                    foreach(var item in _mappings.MappingList)
                    {
                        var mapping = new Mapping(item);
                        mappings.MappingList.Add(mapping);
                    }
                    return mappings;
                }
            }
            set
            {
                lock(_lock)
                {
                    // Stores a fresh Mappings rather than the caller's object, so later changes to
                    // the caller's list are not seen here.
                    _mappings = new Mappings { Device = value.Device, Profile = value.Profile };
                    foreach(var item in value.MappingList)
                    {
                        var mapping = new Mapping(item);
                        _mappings.MappingList.Add(mapping);
                    }
                }
            }
        }

        public bool IsSuccessful
        {
            get
            {
                lock (_lock)
                    return _success;
            }
        }

        public void SetFail()
        {
            lock (_lock)
                _success = false;
        }

        /// <summary>
        /// Reads all counters under the lock so the text is one consistent snapshot, with one
        /// counter per line after the id and type.
        /// </summary>
        public override string ToString()
        {
            lock (_lock)
            {
                return string.Format("Id[{0}] Type[{1}]", Id, Type.ToString()) + Environment.NewLine +
                    string.Format("AddProfile[{0}]", _addProfile) + Environment.NewLine +
                    string.Format("DeleteProfile[{0}]", _deleteProfile) + Environment.NewLine +
                    string.Format("SetDpi[{0}]", _setDpi) + Environment.NewLine +
                    string.Format("SetDpiStages[{0}]", _setDpiStages) + Environment.NewLine +
                    string.Format("SetLedBrightness[{0}]", _setLedBrightness) + Environment.NewLine +
                    string.Format("SetMappings[{0}]", _setMappings) + Environment.NewLine +
                    string.Format("AddMacro[{0}]", _addMacro) + Environment.NewLine +
                    string.Format("RemoveMacro[{0}]", _removeMacro) + Environment.NewLine +
                    string.Format("Reset[{0}]", _reset);
            }
        }

        /// <summary>
        /// Raises the counter for the given kind by count; kinds without a case, such as Internal,
        /// UpdateMacro or SetProfile, are ignored and never affect HasCompleted.
        /// </summary>
        public void Add(OperationTypes type, int count = 1)
        {
            lock (_lock)
            {
                switch (type)
                {
                    case OperationTypes.AddProfile: _addProfile += count; break;
                    case OperationTypes.DeleteProfile: _deleteProfile += count; break;
                    case OperationTypes.SetDpi: _setDpi += count; break;
                    case OperationTypes.SetDpiStages: _setDpiStages += count; break;
                    case OperationTypes.SetLedBrightness: _setLedBrightness += count; break;
                    case OperationTypes.SetMappings: _setMappings += count; break;
                    case OperationTypes.AddMacro: _addMacro += count; break;
                    case OperationTypes.RemoveMacro: _removeMacro += count; break;
                    case OperationTypes.Reset: _reset += count; break;
                }
            }
        }

        /// <summary>
        /// Reverses Add without clamping, e.g. Add(SetDpi, 3) then Remove(SetDpi) leaves 2, and
        /// HasCompleted stays false until two more removals.
        /// </summary>
        public void Remove(OperationTypes type, int count = 1)
        {
            lock (_lock)
            {
                switch (type)
                {
                    case OperationTypes.AddProfile: _addProfile -= count; break;
                    case OperationTypes.DeleteProfile: _deleteProfile -= count; break;
                    case OperationTypes.SetDpi: _setDpi -= count; break;
                    case OperationTypes.SetDpiStages: _setDpiStages -= count; break;
                    case OperationTypes.SetLedBrightness: _setLedBrightness -= count; break;
                    case OperationTypes.SetMappings: _setMappings -= count; break;
                    case OperationTypes.AddMacro: _addMacro -= count; break;
                    case OperationTypes.RemoveMacro: _removeMacro -= count; break;
                    case OperationTypes.Reset: _reset -= count; break;
                }
            }
        }
    }
}
