// Stand-in for Gma.System.MouseKeyHook (the global keyboard/mouse hook library, not served by the
// registry). A real hook needs SetWindowsHookEx on a Windows desktop, which this host does not
// have, so the event sources returned here accept subscribers and never raise anything: the
// eyedropper, shortcut recorders and macro recorders that use them simply see no input.
namespace Gma.System.MouseKeyHook
{
    /// <summary>Creates the hook event sources.</summary>
    public static class Hook
    {
        /// <summary>Events of the whole desktop (here: none are raised).</summary>
        public static IKeyboardMouseEvents GlobalEvents()
        {
            return new InertKeyboardMouseEvents();
        }

        /// <summary>Events of the current application (here: none are raised).</summary>
        public static IKeyboardMouseEvents AppEvents()
        {
            return new InertKeyboardMouseEvents();
        }
    }
}
