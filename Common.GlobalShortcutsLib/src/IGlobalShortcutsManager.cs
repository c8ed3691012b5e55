/*
 * Shortcut contract plus a refresh that re-registers the stored shortcuts' mappings.
 */
namespace Common.GlobalShortcutsLib
{
    public interface IGlobalShortcutsManager : IGlobalShortcuts
    {
        bool RefreshGlobalShortcuts();
    }
}
