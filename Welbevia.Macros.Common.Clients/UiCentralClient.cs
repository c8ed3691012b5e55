using Ixtelin.AccountManager;
using Ixtelin.ActionService;
using Welbevia.Macros.Common.Utilities;

namespace Welbevia.Macros.Common.Clients
{
    /// <summary>
    /// The user's UI settings (theme and language) as the Ixtelin Central account manager keeps
    /// them for all of the user's programs. The macro module reads them at start and hears their
    /// changes; both reach the module's parts as InternalEvents (OnThemeChangedEvent,
    /// OnLanguageChangedEvent).
    /// </summary>
    public class UiCentralClient
    {
        /// <summary>The UI's dark and light style dictionaries (the ones the main window applies).</summary>
        public const string DARK_THEME = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Resources/ResourceStyles/Styles/RZR_Resource_Common_Dark.xaml";
        public const string LIGHT_THEME = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Resources/ResourceStyles/Styles/RZR_Resource_Common_Lifestyle.xaml";

        private static readonly object sync = new object();
        private static UiCentralClient instance;

        private readonly AccountManagerClient accountManager;
        private UiTheme currentTheme;

        private UiCentralClient()
        {
            accountManager = new AccountManagerClient(string.Empty, string.Empty);
            currentTheme = accountManager.GetUITheme();
            accountManager.UIThemeChanged += AccountManager_UIThemeChanged;
            accountManager.UILanguageChanged += AccountManager_UILanguageChanged;
        }

        public static UiCentralClient GetInstance()
        {
            lock (sync)
            {
                if (instance == null)
                    instance = new UiCentralClient();
                return instance;
            }
        }

        /// <summary>The theme last read or heard.</summary>
        public UiTheme CurrentTheme
        {
            get { lock (sync) { return currentTheme; } }
        }

        /// <summary>Reads the user's language and announces it (OnLanguageChangedEvent).</summary>
        public void ReadCurrentLanguage()
        {
            InternalEvents.LanguageChanged(ToLanguage(accountManager.GetUILanguage().Language));
        }

        /// <summary>Reads the user's theme and announces it (OnThemeChangedEvent).</summary>
        public void ReadCurrentTheme()
        {
            UiTheme theme = accountManager.GetUITheme();
            lock (sync)
            {
                currentTheme = theme;
            }
            InternalEvents.ThemeChanged(theme);
        }

        private void AccountManager_UIThemeChanged(object sender, UIThemeChangedEventArgs e)
        {
            lock (sync)
            {
                currentTheme = e.NewTheme;
            }
            InternalEvents.ThemeChanged(e.NewTheme);
        }

        private void AccountManager_UILanguageChanged(object sender, UILanguageChangedEventArgs e)
        {
            InternalEvents.LanguageChanged(ToLanguage(e.NewLanguage));
        }

        /// <summary>Both lists number the languages alike (English 0 ... Chinese traditional 9).</summary>
        private static Languages ToLanguage(UILanguage language)
        {
            return (Languages)(int)language;
        }
    }
}
