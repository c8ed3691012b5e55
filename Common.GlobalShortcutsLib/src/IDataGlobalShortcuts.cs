/*
 * Storage-side shortcut contract that adds fetching a single shortcut by its id.
 */
using System;
using Contract.GlobalShortcutsLib;

namespace Common.GlobalShortcutsLib
{
    public interface IDataGlobalShortcuts : IGlobalShortcuts
    {
        bool Get(Guid id, ref GlobalShortcut shortcut);
    }
}
