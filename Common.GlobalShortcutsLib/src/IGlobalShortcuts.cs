/*
 * Shared shortcut operations, each reporting success as a bool; Get fills a caller-supplied
 * collection by ref.
 */
using System;
using Contract.GlobalShortcutsLib;

namespace Common.GlobalShortcutsLib
{
    public interface IGlobalShortcuts
    {
        bool Add(GlobalShortcut shortcut);
        bool Get(ref GlobalShortcuts shortcuts);
        bool Delete(GlobalShortcut shortcut);
        bool Update(Guid id, GlobalShortcut updatedShortcut);
    }
}
