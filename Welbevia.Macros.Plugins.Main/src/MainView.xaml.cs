using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixtelin.AccountManager;
using Ixtelin.ActionService;
using Welbevia.Macros.Common.Clients;
using Welbevia.Macros.Common.Log;
using Welbevia.Macros.Common.TranslationHelper;
using Welbevia.Macros.Common.Utilities;
using AccountsClient = Ixtelin.Welbevia.Common.AccountsClient;

namespace Welbevia.Macros.Plugins.Main
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : UserControl, IMacroPluginLib.IMacroPlugin
    {
        private MainViewModel mainVM;
        private MacrosLog logger;

        /// <summary>
        /// This is the constructor of main view.
        /// </summary>
        public MainView()
        {
            // The language handler is subscribed before the current language is read, so the read
            // value reaches the handler if it arrives synchronously.
            PreInitializeComponent();

            InitializeComponent();

            // Runs after InitializeComponent because the data context and recording handlers touch
            // named elements such as the mask.
            PostInitializeComponent();
        }

        /// <summary>
        /// This function calls initializing methods for default container.
        /// </summary>
        public void InitializePlugin()
        {
            // Called by a plugin host that skips the constructor path; calling it as well as the
            // constructor subscribes every handler twice.
            PreInitializeComponent();

            PostInitializeComponent();
        }

        /// <summary>
        /// This methods initializes clients and performs necessary things before rendering all components.
        /// </summary>
        private void PreInitializeComponent()
        {
            logger = new MacrosLog();
            var accClient = AccountsClient.Instance();
            InternalEvents.OnLanguageChangedEvent += InternalEvents_OnLanguageChangedEvent;
            UiCentralClient.GetInstance().ReadCurrentLanguage();
        }

        /// <summary>
        /// This methods initializes all the components in main view. 
        /// </summary>
        private void PostInitializeComponent()
        {
            mainVM = new MainViewModel();
            this.DataContext = mainVM;
            EventDelegates.OnMacroRecordingStarted += EventDelegates_OnMacroRecordingStarted;
            EventDelegates.OnMacroRecordingStopped += EventDelegates_OnMacroRecordingStopped;
            InternalEvents.OnThemeChangedEvent += InternalEvents_OnThemeChangedEvent;
        }

        /// <summary>
        /// This event fires when language is changed from the settings.
        /// </summary>
        /// <param name="language">The selecte language.</param>
        private void InternalEvents_OnLanguageChangedEvent(Languages language)
        {
            // The language event may be raised off the UI thread, and TranslationManager and
            // localization updates must run on the dispatcher.
            Application.Current.Dispatcher.Invoke(() =>
            {
                switch (language)
                {
                    case Languages.zh_chinese_simplified:
                        TranslationManager.Instance.CurrentLanguage = new System.Globalization.CultureInfo("zh-CHS");
                        break;
                    case Languages.zh_chinese_traditional:
                        TranslationManager.Instance.CurrentLanguage = new System.Globalization.CultureInfo("zh-CHT");
                        break;
                    case Languages.fr_french:
                        TranslationManager.Instance.CurrentLanguage = new System.Globalization.CultureInfo("fr-FR");
                        break;
                    case Languages.de_Deutsch:
                        TranslationManager.Instance.CurrentLanguage = new System.Globalization.CultureInfo("de-DE");
                        break;
                    case Languages.ja_japanese:
                        TranslationManager.Instance.CurrentLanguage = new System.Globalization.CultureInfo("ja-JP");
                        break;
                    case Languages.ko_korean:
                        TranslationManager.Instance.CurrentLanguage = new System.Globalization.CultureInfo("ko-KR");
                        break;
                    case Languages.pt_brazil:
                        // PortuguesePortugal maps to the pt-BR culture here; changing it changes
                        // which resource set is loaded for that choice.
                        TranslationManager.Instance.CurrentLanguage = new System.Globalization.CultureInfo("pt-BR");
                        break;
                    case Languages.ru_russian:
                        TranslationManager.Instance.CurrentLanguage = new System.Globalization.CultureInfo("ru-RU");
                        break;
                    case Languages.es_espanol:
                        TranslationManager.Instance.CurrentLanguage = new System.Globalization.CultureInfo("es-ES");
                        break;
                    case Languages.English:
                    default:
                        // System and any unlisted value fall back to en-US, so a new enum member
                        // shows English until it is given a case.
                        TranslationManager.Instance.CurrentLanguage = new System.Globalization.CultureInfo("en-US");
                        break;
                }

                // Raised after CurrentLanguage is set so listeners read the new culture.
                InternalEvents.UpdateLocalization();
            });
        }

        /// <summary>
        /// This event fires when theme is changed from the settings.
        /// </summary>
        /// <param name="theme">The theme value.</param>
        private void InternalEvents_OnThemeChangedEvent(UiTheme theme)
        {
            // Merged dictionaries belong to the application and must be changed on the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                ResourceDictionary darkTheme = new ResourceDictionary();
                darkTheme.Source = new Uri(UiCentralClient.DARK_THEME, UriKind.Absolute);
                ResourceDictionary lightTheme = new ResourceDictionary();
                lightTheme.Source = new Uri(UiCentralClient.LIGHT_THEME, UriKind.Absolute);
                switch (theme)
                {
                    case UiTheme.Dark:
                        {
                            // If dark theme is selected, remove light theme from themes list.
                            lightTheme = Application.Current.Resources.MergedDictionaries.FirstOrDefault(x => x.Source.Equals(lightTheme.Source));
                            if (Application.Current.Resources.MergedDictionaries.Contains(lightTheme))
                            {
                                Application.Current.Resources.MergedDictionaries.Remove(lightTheme);
                            }
                            // Lookup is by Source, because the freshly built darkTheme instance is
                            // never in the list itself; this keeps repeated events from adding
                            // duplicates.
                            var dark = Application.Current.Resources.MergedDictionaries.FirstOrDefault(x => x.Source.Equals(darkTheme.Source));
                            if (!Application.Current.Resources.MergedDictionaries.Contains(dark))
                            {
                                Application.Current.Resources.MergedDictionaries.Add(darkTheme);
                            }
                        }
                        break;
                    case UiTheme.Light:
                    // Any theme value other than Dark is treated as Light.
                    default:
                        {
                            // If light theme is selected, remove dark theme from themes list.
                            darkTheme = Application.Current.Resources.MergedDictionaries.FirstOrDefault(x => x.Source.Equals(darkTheme.Source));
                            if (Application.Current.Resources.MergedDictionaries.Contains(darkTheme))
                            {
                                Application.Current.Resources.MergedDictionaries.Remove(darkTheme);
                            }
                            var light = Application.Current.Resources.MergedDictionaries.FirstOrDefault(x => x.Source.Equals(lightTheme.Source));
                            if (!Application.Current.Resources.MergedDictionaries.Contains(light))
                            {
                                Application.Current.Resources.MergedDictionaries.Add(lightTheme);
                            }
                        }
                        break;
                }
            });
        }

        /// <summary>
        /// This event fires when recording has started.
        /// </summary>
        private void EventDelegates_OnMacroRecordingStarted()
        {
            // The mask sits at ZIndex 100 across all rows and columns and, although transparent,
            // swallows mouse input while a macro records.
            rectMask.Visibility = Visibility.Visible;
            // Explicit size keeps the mask covering the whole control; the size handler reapplies
            // it on resize.
            rectMask.Width = ActualWidth;
            rectMask.Height = ActualHeight;
        }

        /// <summary>
        /// This event fires when recording has stopped.
        /// </summary>
        private void EventDelegates_OnMacroRecordingStopped()
        {
            rectMask.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// This event fires when main view has loaded.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The arguement for this event.</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            logger.Trace("MainView loaded.");
            EventDelegates.MainViewLoaded();
            // The theme is read only after load, so the handler applies resources once the visual
            // tree exists.
            UiCentralClient.GetInstance().ReadCurrentTheme();
        }

        /// <summary>
        /// This event fires when main view size is changed.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The argument for this event.</param>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only resizes the mask while recording; a hidden mask keeps its old size until the
            // next start.
            if (rectMask.Visibility == Visibility.Visible)
            {
                EventDelegates_OnMacroRecordingStarted();
            }
        }
    }
}
