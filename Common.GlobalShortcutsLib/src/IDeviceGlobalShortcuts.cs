/*
 * Device-side shortcut contract that can also apply a whole shortcut set.
 */
using Contract.GlobalShortcutsLib;

namespace Common.GlobalShortcutsLib
{
    public interface IDeviceGlobalShortcuts : IGlobalShortcuts
    {
        bool Apply(GlobalShortcuts shortcuts);
    }
}
