// Stand-in for the event arguments of Ixtelin.AccountManager.AccountManagerClient (vendor account
// manager client, not in the repo).
using System;

namespace Ixtelin.AccountManager
{
    public class UIThemeChangedEventArgs : EventArgs
    {
        public UIThemeChangedEventArgs(UiTheme oldTheme, UiTheme newTheme)
        {
            OldTheme = oldTheme;
            NewTheme = newTheme;
        }

        public UiTheme OldTheme { get; }

        public UiTheme NewTheme { get; }
    }

    public class UILanguageChangedEventArgs : EventArgs
    {
        public UILanguageChangedEventArgs(UILanguage newLanguage)
        {
            NewLanguage = newLanguage;
        }

        public UILanguage NewLanguage { get; }
    }
}
