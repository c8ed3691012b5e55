using System;
using Ixtelin.AccountManager;
using Ixtelin.ActionService;

namespace Welbevia.Macros.Common.Utilities
{
    /// <summary>
    /// Notifications passed between the parts of the macro module (main view, macro list, macro
    /// editor, info panel and the user controls): each pair is an event and the method that raises
    /// it, so a part that raises one need not know which parts listen.
    /// </summary>
    public static class InternalEvents
    {
        public delegate void LanguageChangedHandler(Languages language);
        public delegate void ThemeChangedHandler(UiTheme theme);
        public delegate void MacroRenamedHandler(Guid macroGuid, string newMacroName);
        public delegate string ValidateEditedNameHandler(string name);
        public delegate void MacroListItemEditingHandler(bool editing);
        public delegate bool MouseLeftButtonDownWithinStopButtonHandler(System.Windows.Point point);

        /// <summary>The user's UI language changed (or was read at start).</summary>
        public static event LanguageChangedHandler OnLanguageChangedEvent;

        /// <summary>The user's UI theme changed (or was read at start).</summary>
        public static event ThemeChangedHandler OnThemeChangedEvent;

        /// <summary>The translation culture is set; texts are to be read again.</summary>
        public static event Action OnUpdateLocalizationEvent;

        /// <summary>A macro got a new name in the editor.</summary>
        public static event MacroRenamedHandler OnMacroRenamedEvent;

        /// <summary>Asked for an edited name; the handler (the macro list) gives the name to use.</summary>
        public static event ValidateEditedNameHandler OnValidateEditedName;

        /// <summary>The selected macro is to be scrolled into view in the list.</summary>
        public static event Action OnScrollToMacroEvent;

        /// <summary>A macro list item entered (true) or left (false) name editing.</summary>
        public static event MacroListItemEditingHandler OnMacroListItemEditingEvent;

        /// <summary>Asked whether a mouse press at a screen point is on the recording stop button.</summary>
        public static event MouseLeftButtonDownWithinStopButtonHandler OnMouseLeftButtonDownWithinStopButton;

        public static void LanguageChanged(Languages language)
        {
            OnLanguageChangedEvent?.Invoke(language);
        }

        public static void ThemeChanged(UiTheme theme)
        {
            OnThemeChangedEvent?.Invoke(theme);
        }

        public static void UpdateLocalization()
        {
            OnUpdateLocalizationEvent?.Invoke();
        }

        public static void MacroRenamed(Guid macroGuid, string newMacroName)
        {
            OnMacroRenamedEvent?.Invoke(macroGuid, newMacroName);
        }

        /// <summary>
        /// The name the macro list accepts for an edited name (e.g. "Macro 1 (1)" when "Macro 1" is
        /// taken); the name itself when nothing validates names.
        /// </summary>
        public static string ValidateEditedName(string name)
        {
            var handler = OnValidateEditedName;
            return handler == null ? name : handler(name);
        }

        public static void ScrollToMacro()
        {
            OnScrollToMacroEvent?.Invoke();
        }

        public static void MacroListItemEditing(bool editing)
        {
            OnMacroListItemEditingEvent?.Invoke(editing);
        }

        /// <summary>
        /// True when any listener (the recording menu bar) reports the point on its stop button, so
        /// the click that stops recording is not recorded itself.
        /// </summary>
        public static bool MouseLeftButtonDownWithinStopButton(System.Windows.Point point)
        {
            var handler = OnMouseLeftButtonDownWithinStopButton;
            if (handler == null)
                return false;
            foreach (MouseLeftButtonDownWithinStopButtonHandler listener in handler.GetInvocationList())
            {
                if (listener(point))
                    return true;
            }
            return false;
        }
    }
}
