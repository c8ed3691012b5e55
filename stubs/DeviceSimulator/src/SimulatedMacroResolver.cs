// Stand-in for the device-side macro module (native, not in the repo) behind 228's
// IDeviceMacroResolver: the macros the device layer plays back.
using System;
using System.Collections.Generic;
using System.Linq;
using Common.MacroLib;
using Contract.MacroLib;

namespace DeviceSimulator
{
    /// <summary>
    /// The macros written into the device layer, by Guid, in the order first added. MacroManager
    /// adds, sets and deletes each macro here as well as in its data store; the device has no files,
    /// so import and export report failure.
    /// </summary>
    public class SimulatedMacroResolver : IDeviceMacroResolver
    {
        private readonly object _lock = new object();
        private readonly List<Macro> _macros = new List<Macro>();
        private MacroShortcut _shortcut;

        public bool Add(Macro item)
        {
            return Set(item);
        }

        public bool Delete(Macro item)
        {
            lock (_lock)
            {
                return item != null && _macros.RemoveAll(m => m.Guid == item.Guid) > 0;
            }
        }

        public bool DeleteAll()
        {
            lock (_lock)
            {
                _macros.Clear();
                return true;
            }
        }

        public bool Get(ref Macro item)
        {
            if (item == null)
            {
                return false;
            }

            var guid = item.Guid;
            lock (_lock)
            {
                var held = _macros.FirstOrDefault(m => m.Guid == guid);
                if (held == null)
                {
                    return false;
                }
                item = held.Clone();
                return true;
            }
        }

        public bool GetNameId(ref Macro item)
        {
            return Get(ref item);
        }

        public bool Get(int index, ref Macro item)
        {
            lock (_lock)
            {
                if (index < 0 || index >= _macros.Count)
                {
                    return false;
                }
                item = _macros[index].Clone();
                return true;
            }
        }

        public bool GetNameId(int index, ref Macro item)
        {
            return Get(index, ref item);
        }

        /// <summary>
        /// Writes the macro into the device, replacing the one with the same Guid.
        /// </summary>
        public bool Set(Macro item)
        {
            if (item == null)
            {
                return false;
            }

            lock (_lock)
            {
                var index = _macros.FindIndex(m => m.Guid == item.Guid);
                if (index >= 0)
                {
                    _macros[index] = item.Clone();
                }
                else
                {
                    _macros.Add(item.Clone());
                }
                return true;
            }
        }

        public bool Rename(Macro item)
        {
            if (item == null)
            {
                return false;
            }

            lock (_lock)
            {
                var held = _macros.FirstOrDefault(m => m.Guid == item.Guid);
                if (held == null)
                {
                    return false;
                }
                held.Name = item.Name;
                return true;
            }
        }

        public int NumMacros()
        {
            lock (_lock)
            {
                return _macros.Count;
            }
        }

        public Macro ImportMacro(string path)
        {
            return null;
        }

        public List<Macro> ImportSynapse2Macro(string path)
        {
            return new List<Macro>();
        }

        public bool ExportMacro(Guid guid, string path)
        {
            return false;
        }

        public bool SetMacroShortcut(MacroShortcut item)
        {
            lock (_lock)
            {
                _shortcut = item?.Clone();
                return item != null;
            }
        }

        public bool GetMacroShortcut(ref MacroShortcut item)
        {
            lock (_lock)
            {
                if (_shortcut == null)
                {
                    return false;
                }
                item = _shortcut.Clone();
                return true;
            }
        }

        /// <summary>
        /// Names are the data store's business; the device suggests none.
        /// </summary>
        public bool GetNewName(ref string name)
        {
            return false;
        }
    }
}
