using Contract.MacroLib;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// The macro calls on the service's api/Macro actions. A failed call is logged and gives null
    /// or false.
    /// </summary>
    public partial class MacroClient
    {
        /// <summary>All macros with only their names and ids (getall_name_id); empty when the call fails.</summary>
        public List<Macro> GetAllNameAndIdOnly()
        {
            return HttpConnectionHelper.RunSync(() => _http.GetAsync<List<Macro>>("api/Macro/getall_name_id")) ?? new List<Macro>();
        }

        public List<Macro> GetAllNameId()
        {
            return GetAllNameAndIdOnly();
        }

        /// <summary>The whole macro, with its events (get_by_id); null when there is none.</summary>
        public Macro Get(Guid guid)
        {
            return HttpConnectionHelper.RunSync(() => _http.GetAsync<Macro>("api/Macro/get_by_id?guid=" + guid));
        }

        public Macro GetEventsById(Guid guid)
        {
            return Get(guid);
        }

        public bool Add(Macro macro)
        {
            return HttpConnectionHelper.RunSync(() => _http.SendAsync(HttpMethod.Post, "api/Macro/add", macro));
        }

        /// <summary>
        /// Adds an empty macro under the next free name the service gives (getnewname, then add);
        /// the new macro, or null when either call fails.
        /// </summary>
        public Macro AddNewMacro()
        {
            string name = HttpConnectionHelper.RunSync(() => _http.GetAsync<string>("api/Macro/getnewname"));
            if (string.IsNullOrEmpty(name))
                return null;
            var macro = new Macro { Guid = Guid.NewGuid(), Name = name };
            return Add(macro) ? macro : null;
        }

        /// <summary>Saves the macro with its events (set).</summary>
        public bool Set(Macro macro)
        {
            return HttpConnectionHelper.RunSync(() => _http.SendAsync(HttpMethod.Put, "api/Macro/set", macro));
        }

        /// <summary>Gives the macro (same Guid) its new Name.</summary>
        public bool Rename(Macro macro)
        {
            return HttpConnectionHelper.RunSync(() => _http.SendAsync(HttpMethod.Post, "api/Macro/rename", macro));
        }

        public bool Delete(Macro macro)
        {
            return HttpConnectionHelper.RunSync(() => _http.SendAsync(HttpMethod.Post, "api/Macro/delete", macro));
        }

        /// <summary>Imports the macros of a macro file (import).</summary>
        public bool Import(string filePath)
        {
            return HttpConnectionHelper.RunSync(() => _http.SendAsync(HttpMethod.Post, "api/Macro/import", filePath));
        }

        /// <summary>Imports a macro file of the previous Synapse version (importsynapse2macro).</summary>
        public bool ImportSynapse2Macro(string filePath)
        {
            return HttpConnectionHelper.RunSync(() => _http.SendAsync(HttpMethod.Post, "api/Macro/importsynapse2macro", filePath));
        }

        /// <summary>Writes the macro to a file (export); false for no file name.</summary>
        public bool Export(Guid guid, string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return false;
            return HttpConnectionHelper.RunSync(() => _http.SendAsync(HttpMethod.Post, "api/Macro/export?guid=" + guid, filePath));
        }

        /// <summary>The key that starts and stops on-the-fly macro recording (getmacroshortcut).</summary>
        public bool GetMacroShortcut(ref int keyCode, ref int modifier, ref bool isExtended)
        {
            MacroShortcut shortcut = HttpConnectionHelper.RunSync(() => _http.GetAsync<MacroShortcut>("api/Macro/getmacroshortcut"));
            if (shortcut == null)
                return false;
            keyCode = shortcut.KeyCode;
            modifier = shortcut.Modifier;
            isExtended = shortcut.IsExtended;
            return true;
        }

        public bool SetMacroShortcut(int keyCode, int modifier, bool isExtended)
        {
            var shortcut = new MacroShortcut { KeyCode = keyCode, Modifier = modifier, IsExtended = isExtended };
            return HttpConnectionHelper.RunSync(() => _http.SendAsync(HttpMethod.Put, "api/Macro/setmacroshortcut", shortcut));
        }
    }
}
