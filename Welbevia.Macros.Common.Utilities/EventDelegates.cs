using System;

namespace Welbevia.Macros.Common.Utilities
{
    /// <summary>
    /// Notifications between the macro module and the main window that hosts it (319): recording
    /// start and stop (the window locks its navigation meanwhile), the devices panel, the module's
    /// load, the macro shortcut's registration and a refresh of the key bindings.
    /// </summary>
    public static class EventDelegates
    {
        public delegate void ShowDevicePanelHandler(Guid macroGuid, string macroName);

        public static event Action OnMacroRecordingStarted;
        public static event Action OnMacroRecordingStopped;
        public static event Action OnMainViewLoaded;

        /// <summary>The devices panel is to be shown for a macro, to bind it to device keys.</summary>
        public static event ShowDevicePanelHandler OnShowDevicePanelEvent;

        /// <summary>The macro recording shortcut is to be registered (the macro page is shown).</summary>
        public static event Action OnRegisterShortcut;

        /// <summary>The macro recording shortcut is to be released (another page is shown).</summary>
        public static event Action OnUnregisterShortcut;

        /// <summary>Key bindings changed elsewhere; the macro list reads them again.</summary>
        public static event Action OnRefreshBindings;

        public static void MacroRecordingStarted()
        {
            OnMacroRecordingStarted?.Invoke();
        }

        public static void MacroRecordingStopped()
        {
            OnMacroRecordingStopped?.Invoke();
        }

        public static void MainViewLoaded()
        {
            OnMainViewLoaded?.Invoke();
        }

        public static void ShowDevicePanel(Guid macroGuid, string macroName)
        {
            OnShowDevicePanelEvent?.Invoke(macroGuid, macroName);
        }

        public static void RegisterShortcut()
        {
            OnRegisterShortcut?.Invoke();
        }

        public static void UnregisterShortcut()
        {
            OnUnregisterShortcut?.Invoke();
        }

        public static void RefreshBindings()
        {
            OnRefreshBindings?.Invoke();
        }
    }
}
