/*
 * Declares the contract for adding, looking up, renaming, importing and exporting macros and their
 * shortcuts, plus a small value type carrying one macro event's text, numeric type and delay.
 */
using Contract.MacroLib;
using System;
using System.Collections.Generic;

namespace Common.MacroLib
{
    public interface IMacroResolver
    {
        /* Adding, Deleting and Modifying Macros */
        bool Add(Macro item);
        bool Delete(Macro item);
        bool DeleteAll();

        /// <summary>
        /// Because the parameter is passed by ref, an implementation can replace the caller's Macro
        /// variable itself, not just change its contents.
        /// </summary>
        bool Get(ref Macro item);
        bool GetNameId(ref Macro item);

        bool Get(int index, ref Macro item);
        bool GetNameId(int index, ref Macro item);

        bool Set(Macro item);
        bool Rename(Macro item);

        /* Property Manipulation */
        int NumMacros();

        /* Import/Export */
        Macro ImportMacro(string path);
        List<Macro> ImportSynapse2Macro(string path);
        bool ExportMacro(Guid guid, string path);

        /* Shortcuts */
        bool SetMacroShortcut(MacroShortcut item);
        bool GetMacroShortcut(ref MacroShortcut item);

        bool GetNewName(ref string name);
    }

    /// <summary>
    /// As a struct, assigning or passing it copies all three fields.
    /// </summary>
    public struct MacroEventData
    {
        public String Text;
        public int MacroEventType;
        /// <summary>
        /// Being unsigned, the delay can never be negative.
        /// </summary>
        public UInt32 Delay;
    };
}
