using Contract.Central;
using Newtonsoft.Json;
using Ixtelin.ActionService;
using Ixtelin.AccountManager;
using Ixtelin.Welbevia.AppWindows;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceProcess;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Security.Permissions;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Resources;
using System.Globalization;
using System.Configuration;

namespace Ixtelin.Welbevia
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        #region *** Data ***

        /// <summary>
        /// Dialog shown while the service is being started; RunSynapseService assigns it before
        /// starting the background worker, because OWroker_DoWork calls StartService on it from the
        /// worker thread.
        /// </summary>
        private MessageWindow window;

        /// <summary>
        /// Accounts hub client, assigned in InitializeSignalR and then used by Application_Startup
        /// for the logged-in check.
        /// </summary>
        AccountsClient _accounts;

        /// <summary>
        /// Looked up once when the App instance is built; it stays null when no installed service
        /// has the configured name. Static fields initialise before instance field initialisers, so
        /// _service_name already holds its value here.
        /// </summary>
        private ServiceController ixtelinSynapseService = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName == _service_name);

        /// <summary>
        /// Service name read from the application config file; null when the key is absent, in
        /// which case no service matches the lookups.
        /// </summary>
        private static readonly string _service_name = ConfigurationManager.AppSettings["service_name"]?.ToString();

        /// <summary>
        /// When the "enable_debug_host" setting is exactly "1", the service checks in
        /// CheckIfSynapseServiceRunning, RunSynapseService and InitializeSignalR are bypassed.
        /// </summary>
        private static readonly string _skip_service_check = ConfigurationManager.AppSettings["enable_debug_host"]?.ToString();

        /// <summary>
        /// When the "show_modules" setting is exactly "1", startup does not query the update client
        /// for modules and instead installs a fixed list of three modules.
        /// </summary>
        private static readonly string _skip_natasha_check_modules = ConfigurationManager.AppSettings["show_modules"]?.ToString();

        /// <summary>
        /// Executable file name relaunched from the base directory when the service has to be
        /// started or admin rights are needed.
        /// </summary>
        private static readonly string _ui_process_name = "Ixtelin Synapse 3.exe";

        /// <summary>
        /// Created at the start of Application_Startup; SetTheme, LoadLanguageResources and the
        /// UIThemeChanged subscription all depend on it being set first.
        /// </summary>
        private AccountManagerClient objAccManagerClient = null;

        /// <summary>
        /// Pack URIs of the two theme dictionaries; ChangeTheme keeps at most one of them merged
        /// into application resources at a time.
        /// </summary>
        private static string darkThemeFile = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Resources/ResourceStyles/Styles/RZR_Resource_Common_Dark.xaml";

        private static string lightThemeFile = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Resources/ResourceStyles/Styles/RZR_Resource_Common_Lifestyle.xaml";

        /// <summary>
        /// Local pipe name that _accounts_OnAppShutDown connects to when it asks for shutdown.
        /// </summary>
        public const string PipeName = "IxtelinWelbeviaUI";

        /// <summary>
        /// Starts unsignalled; set by _accounts_OnSuccessfulSync to release the startup wait for
        /// login. Because it is a manual-reset event it stays signalled, so any later wait on it
        /// returns at once.
        /// </summary>
        static ManualResetEvent mre = new ManualResetEvent(false);

        #endregion

        #region *** Constructors ***

        public App()
        {
            try
            {
                // Start returns false when another instance already holds the single-instance
                // slot; the app shuts down only if CheckIsRunning then also reports true. Any
                // exception from these calls is logged and construction continues.
                if (!(SingleInstance.Instance.Start()))
                {
                    RzLogger.WriteLine($"Already Synapse 3 instance is running, Close this instance and show other one");
                    bool isRunning = SingleInstance.Instance.CheckIsRunning();
                    if (isRunning)
                    {
                        Application.Current.Shutdown();
                    }
                }
            }
            catch(Exception ex)
            {
                RzLogger.WriteLine($"closing error{ex}");
            }
        }

        [SecurityPermissionAttribute(SecurityAction.Demand, Flags = SecurityPermissionFlag.ControlAppDomain)]
        private async void Application_Startup(object sender, StartupEventArgs e)
        {
            try
            {
                // Hooks are registered first so that failures in the remaining startup steps are
                // logged and shown.
                RegisterGlobalExceptionHandling();
                // Must exist before SetTheme and LoadLanguageResources, both of which query it.
                objAccManagerClient = new AccountManagerClient(String.Empty, String.Empty);

                // Theme changes pushed by the account manager go through ChangeTheme, which
                // marshals the resource swap onto the UI dispatcher.
                objAccManagerClient.UIThemeChanged += (t, tt) =>
                {
                    this.ChangeTheme(tt.NewTheme);
                };

                SetTheme();

                var curApp = Application.Current;
                bool startMinimized = false;
                // The match is exact and case-sensitive. For example, the args "/StartMinimized"
                // and "-x" set startMinimized, while "/startminimized" does not.
                for (int i = 0; i != e.Args.Length; i++)
                {
                    RzLogger.WriteLine($"Command line arguments {i + 1} " + e.Args[i]);
                    if (e.Args[i] == "/StartMinimized")
                    {
                        startMinimized = true;
                    }
                }

                RzLogger.WriteLine("Command line arguments: /StartMinimized : " + startMinimized);

                // Registered before settings, language resources and the service client are
                // touched, so any dependency that fails to load can be resolved from the cache or
                // the directory scan.
                AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

                string fileaddress = Common.UtilityFunctions.GetUISettingsPath() + "\\ApplicationSetting.txt";

                RzLogger.WriteLine("Base Directory Path : " + fileaddress);

                // A missing file is recreated with defaults; a file that exists but fails
                // validation is deleted and rewritten below. If that rewrite throws, the error is
                // swallowed and the read that follows fails into the outer catch, which shuts the
                // app down.
                if (!File.Exists(fileaddress))
                {
                    RzLogger.WriteLine("ApplicationSetting.txt does not exist, Synapse will create file with default values");
                    CreateDefaultAppSetting(fileaddress);
                }

                if(!IsAppSettingsContentValid(fileaddress))
                {
                    try
                    {
                        File.Delete(fileaddress);
                        CreateDefaultAppSetting(fileaddress);
                    }
                    catch(Exception)
                    {

                    }
                }  

                string Setting;
                // Each property is copied from the parsed JSON into the existing singleton instead
                // of replacing it, so references already held elsewhere see the loaded values.
                using (FileStream fsSource = new System.IO.FileStream(fileaddress, System.IO.FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
                {
                    using (StreamReader sr = new StreamReader(fileaddress))
                    {
                        Setting = sr.ReadToEnd();
                        RzLogger.FunctionExecutionTimeLog("Get/Set Application Settings");
                        ApplicationSetting.GetApplicationSettingInstance().IsStartUp = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).IsStartUp;
                        ApplicationSetting.GetApplicationSettingInstance().DeviceId = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).DeviceId;
                        ApplicationSetting.GetApplicationSettingInstance().WelcomeDismiss = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).WelcomeDismiss;
                        ApplicationSetting.GetApplicationSettingInstance().PluginImagesUpdated = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).PluginImagesUpdated;
                        ApplicationSetting.GetApplicationSettingInstance().Type = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).Type;
                        ApplicationSetting.GetApplicationSettingInstance().MinimumWidth = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).MinimumWidth;
                        ApplicationSetting.GetApplicationSettingInstance().IsBrightnessEnables = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).IsBrightnessEnables;
                        ApplicationSetting.GetApplicationSettingInstance().FeedBackURL = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).FeedBackURL;
                        ApplicationSetting.GetApplicationSettingInstance().MinimumAppWidth = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).MinimumAppWidth;
                        ApplicationSetting.GetApplicationSettingInstance().MinimumAppHeight = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).MinimumAppHeight;
                        ApplicationSetting.GetApplicationSettingInstance().IsBasicMode = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).IsBasicMode;
                        ApplicationSetting.GetApplicationSettingInstance().CurrentCulture = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).CurrentCulture;
                        ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).CurrentCultureIndex;
                        ApplicationSetting.GetApplicationSettingInstance().SensitivityMode = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).SensitivityMode;
                        ApplicationSetting.GetApplicationSettingInstance().IsFirstLoad = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).IsFirstLoad;
                        ApplicationSetting.GetApplicationSettingInstance().CoverArtDefaultColor = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).CoverArtDefaultColor;
                        ApplicationSetting.GetApplicationSettingInstance().LinkDevicePopup = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).LinkDevicePopup;
                        ApplicationSetting.GetApplicationSettingInstance().ChromaAppsFilterValue = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).ChromaAppsFilterValue;
                        ApplicationSetting.GetApplicationSettingInstance().ShowDisabledApps = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).ShowDisabledApps;
                        ApplicationSetting.GetApplicationSettingInstance().ShowCompatibleApps = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).ShowCompatibleApps;
                        ApplicationSetting.GetApplicationSettingInstance().SystemStartUpLanguage = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).SystemStartUpLanguage;
                        ApplicationSetting.GetApplicationSettingInstance().CalibrationDismiss = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).CalibrationDismiss;
                        ApplicationSetting.GetApplicationSettingInstance().DashboardTutorialDismiss = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).DashboardTutorialDismiss;
                        ApplicationSetting.GetApplicationSettingInstance().IsHybridStorageFirstLoad  = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).IsHybridStorageFirstLoad;
                        ApplicationSetting.GetApplicationSettingInstance().IsHypershiftFirstLoad  = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).IsHypershiftFirstLoad;
                        ApplicationSetting.GetApplicationSettingInstance().IsAdvanceLightingTutorial = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).IsAdvanceLightingTutorial;
                        ApplicationSetting.GetApplicationSettingInstance().IsWristRestFirstLoad = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).IsWristRestFirstLoad;
                        ApplicationSetting.GetApplicationSettingInstance().StartOnStartUp = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).StartOnStartUp;
                        ApplicationSetting.GetApplicationSettingInstance().MinimizeOnStartUp = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).MinimizeOnStartUp;
                        ApplicationSetting.GetApplicationSettingInstance().ShowChromaStudioTools = JsonConvert.DeserializeObject<ApplicationSetting>(Setting).ShowChromaStudioTools;
                        sr.Close();
                    }
                }
                
                RzLogger.WriteLine($"Starting Language Set up");
                // Needs objAccManagerClient for the stored UI language and writes the chosen
                // culture back to the settings file.
                LoadLanguageResources();

                // When the service is not running, RunSynapseService either shuts down, exits the
                // process, or relaunches the UI; only the skip flag or a running service lets
                // startup continue normally.
                if (!CheckIfSynapseServiceRunning())
                {
                    RunSynapseService();
                }

                // InitializeSignalR is async void and runs synchronously up to its first await, so
                // _accounts is already assigned when the login check below uses it, unless the
                // service lookup made it exit.
                InitializeSignalR();

                InitializeComponent();

                // Without a logged-in user, startup waits for the first successful sync before
                // preloading assemblies and showing any window.
                bool isUserLoggedin = await _accounts.IsLoggedInUser();
                if (!isUserLoggedin)
                {
                    RzLogger.WriteLine($"user is not logged in. Waiting for user to log in.");
                    // Waits with no timeout, off the UI thread, until _accounts_OnSuccessfulSync
                    // sets mre. The dispatcher stays free, so a shutdown request can still run.
                    await Task.Run(() => mre.WaitOne(-1));
                    RzLogger.WriteLine($"user logged in successfully.");
                }
                // Runs only after login, so every DLL and EXE under the install tree is loaded
                // into the shared cache before the main UI needs it.
                BootLoader();
                // Both events lead to _accounts_OnAppShutDown, the single shutdown path used by
                // account and service events.
                BrisaRiaClientUI.Instance().OnAppExit += _accounts_OnAppShutDown;
                UpdateClientUI.Instance().OnSynapseServiceDisconnected += App_OnSynapseServiceDisconnected;
                RzLogger.WriteLine("Before Load Main Window:" + Ixtelin.Welbevia.Common.ApplicationSetting.GetApplicationSettingInstance().IsStartUp);

                //After downloading moduled need to add those modules in available list
                try
                {
                    // Any exception from the module queries is logged and the remaining startup
                    // continues with whatever module lists are already set.
                    if (_skip_natasha_check_modules != "1")
                    {
                        ApplicationSetting._instance.OptionalAvailableModules = UpdateClientUI.Instance().GetAvailableOptionalModules();
                        ApplicationSetting._instance.OptionalInstalledModules = UpdateClientUI.Instance().GetInstalledOptionalModules();
                    }
                    else
                    {
                        // If these modules will not be included then there will be name checks failed which will not let modules to be shown
                        // Because those check are being done against InstalledModules Name field
                        ApplicationSetting._instance.OptionalInstalledModules.Add(new Common.Module()
                            {Name = Constants.IXTELIN_CHROMA_MODULE, DisplayName = "CHROMA"});
                        ApplicationSetting._instance.OptionalInstalledModules.Add(new Common.Module()
                            {Name = Constants.IXTELIN_MACRO_MODULE, DisplayName = "MACRO"});
                        ApplicationSetting._instance.OptionalInstalledModules.Add(new Common.Module()
                            {Name = "HUE", DisplayName = "HUE"});
                    }
                    ApplicationSetting._instance.OptionalInstalledModules.OrderBy(x => x.Name);
                    ApplicationSetting._instance.OptionalAvailableModules.OrderBy(x => x.Name);
                }
                catch (Exception ex)
                {
                    RzLogger.WriteLine("error while retreiving modules" + ex);
                }
          

                // IsStartUp "0" routes to the welcome page through StartupUri. Any other value
                // builds MainWindow, which stays hidden when /StartMinimized was passed.
                if (ApplicationSetting.GetApplicationSettingInstance().IsStartUp == "0")
                {
                    RzLogger.FunctionExecutionTimeLog("WelcomePage Load Request");
                    curApp.StartupUri = new Uri("/AppWindows/WelcomePage.xaml", UriKind.RelativeOrAbsolute);
                }
                else
                {
                    RzLogger.WriteLine("MainWindow Load Request");
                    MainWindow window = new MainWindow();
                    if(!startMinimized)
                    {
                        window.Show();
                        window.Activate();
                        // Setting Topmost and clearing it at once moves the window to the front of
                        // the z-order without leaving it pinned above other windows.
                        window.Topmost = true;  // important
                        window.Topmost = false; // important
                    }
                }
             }

            catch (Exception ex)
            {
                // Any failure in the steps above ends the app; only the exception message is
                // logged, not its stack.
                RzLogger.WriteLine("Stack Trace: " + Environment.NewLine + ex.Message.ToString());
                Application.Current.Shutdown();
            }
            RzLogger.WriteLine("app ended");

            // Reached whenever the handler returns normally, after either success or a caught
            // failure; paths that call Environment.Exit never get here.
            SingleInstance.Instance.Stop();
        }

        /// <summary>
        /// The service list is queried again because the cached controller's status is stale. The
        /// shutdown is queued on the UI dispatcher with BeginInvoke, so the raising thread does not
        /// block.
        /// </summary>
        private void App_OnSynapseServiceDisconnected(EventArgs e)
        {
            ixtelinSynapseService = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName == _service_name);
            if (ixtelinSynapseService.Status != ServiceControllerStatus.Running)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    _accounts_OnAppShutDown();
                }));
            }
        }

        // This will create app setting file with default values if same cannot be found
        // This may be required if file is deleted while application is running or has some corrupted content
        private static void CreateDefaultAppSetting(string FilePath)
        {
            // A new ApplicationSetting supplies the defaults; the "disable_auto_run" config value
            // "1" also turns off both start-on-startup and minimise-on-startup. The file is
            // overwritten if present.
            ApplicationSetting appsetting = new ApplicationSetting();
            if (ConfigurationManager.AppSettings["disable_auto_run"] != null && ConfigurationManager.AppSettings["disable_auto_run"].ToString() == "1")
            {
                appsetting.StartOnStartUp = false;
                appsetting.MinimizeOnStartUp = false;
            }
            string CreatedDefaultAppSetting = JsonConvert.SerializeObject(appsetting);
            File.WriteAllText(FilePath, CreatedDefaultAppSetting);
        }

        private void LoadLanguageResources()
        {
            // English strings are always read into EnglishDictionary, which is cleared first;
            // TryAdd skips duplicate keys. This dictionary is copied here but not merged into
            // application resources.
            string language = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources.en-US.xaml";
            ResourceDictionary SynapseResourcedictionary = new ResourceDictionary();
            SynapseResourcedictionary.Source = new Uri(language, UriKind.Absolute);
            ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Clear();
            foreach (System.Collections.DictionaryEntry entry in SynapseResourcedictionary)
                ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.TryAdd((string)entry.Key, (string)entry.Value);

            try
            {
                RzLogger.WriteLine("Initiating Setting System language");
                CultureInfo culture = new CultureInfo("en-US");
                // For example, a stored language of French yields "French" from ToString.
                // GetCulture maps it to fr-FR, which selects StringResources.fr-FR.xaml and sets
                // culture index 3. A null result falls back to the OS UI culture.
                LanguageInfo Result = objAccManagerClient.GetUILanguage();
                if (Result != null)
                {
                    UtilityFunctions.Languages UILanguage = (UtilityFunctions.Languages)Result.Language;
                    culture = GetCulture(Result.Language.ToString());
                }
                else
                {
                    RzLogger.WriteLine("No Natasha culture found, setting current ui culture");
                    culture = CultureInfo.CurrentUICulture;
                }
                RzLogger.WriteLine("Getting Setting System language" + culture.Name);
                // Both the legacy and regional Chinese names are folded into zh-CHS and zh-CHT,
                // because those are the names used for the resource file and the index table
                // below.
                if (culture.Name.Equals("zh-CHS") || culture.Name.Equals("zh-CN"))
                {
                    culture = new CultureInfo("zh-CHS");
                }

                if (culture.Name.Equals("zh-CHT") || culture.Name.Equals("zh-TW"))
                {
                    culture = new CultureInfo("zh-CHT");
                }
                RzLogger.WriteLine("Getting Synapse System language" + culture.Name);
                language =
                    "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources." +
                    culture.Name + ".xaml";
                // The localised dictionary is merged into application resources and its entries
                // mirrored into OthersDictionary. If loading a dictionary for the culture name
                // throws, the catch below falls back to English.
                SynapseResourcedictionary = new ResourceDictionary();
                SynapseResourcedictionary.Source = new Uri(language, UriKind.Absolute);
                if (!Application.Current.Resources.MergedDictionaries.Contains(SynapseResourcedictionary))
                {
                    Application.Current.Resources.MergedDictionaries.Add(SynapseResourcedictionary);
                    ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Clear();
                    foreach (System.Collections.DictionaryEntry entry in SynapseResourcedictionary)
                    {
                        ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.TryAdd((string)entry.Key, (string)entry.Value);
                    }
                }

                    // The indexes map cultures to positions: en-US 0, de-DE 1, es-ES 2, fr-FR 3,
                    // ja-JP 4, ko-KR 5, pt-BR 6, ru-RU 7, zh-CHS 8, zh-CHT 9. A culture not in the
                    // list keeps the previous index while its name is still stored.
                    if (culture.Name.Equals("en-US")) ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = 0;
                    else if (culture.Name.Equals("zh-CHS")) ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = 8;
                    else if (culture.Name.Equals("zh-CHT")) ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = 9;
                    else if (culture.Name.Equals("fr-FR")) ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = 3;
                    else if (culture.Name.Equals("de-DE")) ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = 1;
                    else if (culture.Name.Equals("ja-JP")) ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = 4;
                    else if (culture.Name.Equals("ko-KR")) ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = 5;
                    else if (culture.Name.Equals("pt-BR")) ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = 6;
                    else if (culture.Name.Equals("ru-RU")) ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = 7;
                    else if (culture.Name.Equals("es-ES")) ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = 2;
                    ApplicationSetting.GetApplicationSettingInstance().CurrentCulture = culture?.Name;
                    // Persists the chosen culture name and index.
                    UtilityFunctions.UpdateSetting();
               RzLogger.WriteLine("Completed setting system language");
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("Setting System Language Exception." + Environment.NewLine + "Exception: " +
                                     Environment.NewLine + ex.ToString());
                // Any failure while choosing or loading the culture leaves English merged and
                // persisted as culture en-US with index 0.
                language = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources.en-US.xaml";
                SynapseResourcedictionary = new ResourceDictionary();
                SynapseResourcedictionary.Source = new Uri(language, UriKind.Absolute);
                if (!Application.Current.Resources.MergedDictionaries.Contains(SynapseResourcedictionary))
                {
                    Application.Current.Resources.MergedDictionaries.Add(SynapseResourcedictionary);
                    ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Clear();
                    foreach (System.Collections.DictionaryEntry entry in SynapseResourcedictionary)
                    {
                        ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.TryAdd((string)entry.Key, (string)entry.Value);
                    }
                }
                ApplicationSetting.GetApplicationSettingInstance().CurrentCulture = "en-US";
                ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = 0;
                UtilityFunctions.UpdateSetting();
                RzLogger.WriteLine("Setting English as default language");
            }
        }

        /// <summary>
        /// Compares the language name with the enum names, plus the alternative spellings
        /// "Portuguese", "Chinese_Simplified" and "Chinese_Traditional". Unrecognised names fall
        /// back to en-US.
        /// </summary>
        CultureInfo GetCulture(string language)
        {
            CultureInfo culture = new CultureInfo("en-US");
            if (language.Equals(UtilityFunctions.Languages.English.ToString()))
            {
                culture = new CultureInfo("en-US");
            }
            else if (language.Equals(UtilityFunctions.Languages.French.ToString()))
            {
                culture = new CultureInfo("fr-FR");
            }
            else if (language.Equals(UtilityFunctions.Languages.German.ToString()))
            {
                culture = new CultureInfo("de-DE");
            }
            else if (language.Equals(UtilityFunctions.Languages.Japanese.ToString()))
            {
                culture = new CultureInfo("ja-JP");
            }
            else if (language.Equals(UtilityFunctions.Languages.Korean.ToString()))
            {
                culture = new CultureInfo("ko-KR");
            }
            else if (language.Equals(UtilityFunctions.Languages.PortugueseBrazil.ToString()) ||
                     language.Equals("Portuguese"))
            {
                culture = new CultureInfo("pt-BR");
            }
            else if (language.Equals(UtilityFunctions.Languages.Spanish.ToString()))
            {
                culture = new CultureInfo("es-ES");
            }
            else if (language.Equals(UtilityFunctions.Languages.Russian.ToString()))
            {
                culture = new CultureInfo("ru-RU");
            }
            else if (language.Equals(UtilityFunctions.Languages.ChineseSimplified.ToString()) ||
                     language.Equals("Chinese_Simplified"))
            {
                culture = new CultureInfo("zh-CHS");
            }
            else if (language.Equals(UtilityFunctions.Languages.ChineseTraditional.ToString()) ||
                     language.Equals("Chinese_Traditional"))
            {
                culture = new CultureInfo("zh-CHT");
            }

            return culture;
        }

        public void SetTheme()
        {
            try
            {
                // Applies the theme stored by the account manager at startup. A failure is only
                // logged and leaves whatever styling App.xaml already merged.
                UiTheme currentTheme = objAccManagerClient.GetUITheme();
                ChangeTheme(currentTheme);
                RzLogger.WriteLine($"Theme is set to {currentTheme}.");
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("Failed to set theme on startup" + ex);
            }
        }

        private void ChangeTheme(UiTheme theme)
        {
            var ui = Current.Dispatcher;
            // Invoke runs the swap synchronously on the UI thread, so the UIThemeChanged handler
            // can call this from any thread.
            ui.Invoke(() =>
            {
                var darkTheme = new ResourceDictionary();
                darkTheme.Source = new Uri(darkThemeFile, UriKind.Absolute);

                var lightTheme = new ResourceDictionary();
                lightTheme.Source = new Uri(lightThemeFile, UriKind.Absolute);

                string DefaultThemeFile = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Resources/ResourceStyles/Styles/RzCommon.xaml";

                // The common style dictionary is removed here and re-added after the theme. This
                // keeps it last in the merged list, and later merged dictionaries win on key
                // lookup.
                var defaultThemeResourceDictionary = Application.Current.Resources.MergedDictionaries.FirstOrDefault(x => x.Source.OriginalString == DefaultThemeFile);
                var defaultResourceDictionary = new ResourceDictionary();
                defaultResourceDictionary.Source = new Uri(DefaultThemeFile, UriKind.Absolute);

                if (Application.Current.Resources.MergedDictionaries.Contains(defaultThemeResourceDictionary))
                {
                    Application.Current.Resources.MergedDictionaries.Remove(defaultThemeResourceDictionary);
                }
                // Any value other than ModeDark applies the light theme. The opposite theme is
                // located by Source; when it was never merged the lookup yields null and nothing
                // is removed.
                switch (theme)
                {
                    case UiTheme.ModeDark:
                        {
                            lightTheme = Application.Current.Resources.MergedDictionaries.FirstOrDefault(x => x.Source.Equals(lightTheme.Source));
                            Application.Current.Resources.MergedDictionaries.Add(darkTheme);
                            if (Application.Current.Resources.MergedDictionaries.Contains(lightTheme))
                            {
                                Application.Current.Resources.MergedDictionaries.Remove(lightTheme);
                            }
                        }
                        break;
                    case UiTheme.ModeLight:
                    default:
                        {
                            darkTheme = Application.Current.Resources.MergedDictionaries.FirstOrDefault(x => x.Source.Equals(darkTheme.Source));
                            Application.Current.Resources.MergedDictionaries.Add(lightTheme);
                            if (Application.Current.Resources.MergedDictionaries.Contains(darkTheme))
                            {
                                Application.Current.Resources.MergedDictionaries.Remove(darkTheme);
                            }
                        }
                        break;
                }
                Application.Current.Resources.MergedDictionaries.Add(defaultResourceDictionary);
                // The cast goes by numeric value, so UiTheme and SynapseUiTheme must keep matching
                // underlying values.
                UtilityFunctions.RaiseThemeChangedEvent((SynapseUiTheme)theme);
            });
        }

        private void RegisterGlobalExceptionHandling()
        {
            // Covers four sources of unhandled errors: any thread in the AppDomain, the UI
            // dispatcher through two events, and faulted tasks whose exceptions were never
            // observed.
            AppDomain.CurrentDomain.UnhandledException +=
                (sender, args) => CurrentDomainOnUnhandledException(args);

            Application.Current.Dispatcher.UnhandledException +=
                (sender, args) => DispatcherOnUnhandledException(args);

            Application.Current.DispatcherUnhandledException +=
                (sender, args) => CurrentOnDispatcherUnhandledException(args);

            TaskScheduler.UnobservedTaskException +=
                (sender, args) => TaskSchedulerOnUnobservedTaskException(args);
        }

        /// <summary>
        /// This handler can be raised off the UI thread, so logging runs through the dispatcher.
        /// SetObserved marks the exception as handled so the runtime's unobserved-task policy does
        /// not escalate it.
        /// </summary>
        private static void TaskSchedulerOnUnobservedTaskException(
            UnobservedTaskExceptionEventArgs args)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                RzLogger.WriteLine(Environment.NewLine +
                                     "=================== Exception Log Start =======================");
                RzLogger.WriteLine(args.Exception.ToString());

                var ixtelinSynapseService =
                    ServiceController.GetServices().FirstOrDefault(
                        s => s.ServiceName == _service_name);

                // Only adds a log line noting that the service stopped; no other action is taken
                // here.
                if (ixtelinSynapseService.Status == ServiceControllerStatus.Stopped ||
                    ixtelinSynapseService.Status == ServiceControllerStatus.StopPending)
                {
                    RzLogger.WriteLine(Environment.NewLine +
                                         "==========================================" + _service_name + " has Stopped");
                   
                }

                RzLogger.WriteLine(Environment.NewLine +
                                     "=================== Exception Log End =======================");
                args.SetObserved();

            });
        }

        /// <summary>
        /// Handled is set after the message box, so the dispatcher keeps running and the app
        /// survives the error.
        /// </summary>
        private static void CurrentOnDispatcherUnhandledException(DispatcherUnhandledExceptionEventArgs args)
        {
             RzLogger.WriteLine(Environment.NewLine + "=================== Exception Log Start =======================");
             RzLogger.WriteLine(args.Exception.ToString());
             RzLogger.WriteLine(Environment.NewLine + "=================== Exception Log End =======================");
             ShowErrorWindow();

            args.Handled = true;
        }

        private static void DispatcherOnUnhandledException(DispatcherUnhandledExceptionEventArgs args)
        {
            RzLogger.WriteLine(Environment.NewLine +
                                 "=================== Exception Log Start =======================");
            RzLogger.WriteLine(args.Exception.ToString());
            RzLogger.WriteLine(Environment.NewLine +
                                 "=================== Exception Log End =======================");
            ShowErrorWindow();
            args.Handled = true;
        }

        /// <summary>
        /// This event cannot cancel the failure; the process still terminates once the handler
        /// returns, so this only logs and shows the message.
        /// </summary>
        private static void CurrentDomainOnUnhandledException(UnhandledExceptionEventArgs args)
        {
            RzLogger.WriteLine(Environment.NewLine + "=================== Exception Log Start =======================");
            RzLogger.WriteLine((args.ExceptionObject as Exception).ToString());
            RzLogger.WriteLine(Environment.NewLine + "=================== Exception Log End =======================");
            ShowErrorWindow();
        }

        /// <summary>
        /// Logs a stop notice when the service is stopped or stopping, then shows the localised
        /// "appException" text on the UI thread.
        /// </summary>
        private static void ShowErrorWindow()
        {
            var ixtelinSynapseService =
                   ServiceController.GetServices().FirstOrDefault(
                       s => s.ServiceName == _service_name);

            if (ixtelinSynapseService.Status == ServiceControllerStatus.Stopped ||
                ixtelinSynapseService.Status == ServiceControllerStatus.StopPending)
            {
                RzLogger.WriteLine(Environment.NewLine +
                                     "==========================================" + _service_name + " has Stopped");

                RzLogger.WriteLine(Environment.NewLine +
                                     "Application will exit.");

                RzLogger.WriteLine(Environment.NewLine +
                        "==========================================");
            }

            Application.Current.Dispatcher.Invoke(() =>
            {
                // Clears any busy cursor override so the message box is usable.
                Mouse.OverrideCursor = Cursors.Arrow;
                MessageBox.Show(Application.Current.TryFindResource("appException").ToString(), "Ixtelin Synapse");
            });
        }

        private void RunSynapseService()
        {
            RzLogger.WriteLine($"Start of method: Run Synapse service");
            // Assumes CheckIfSynapseServiceRunning returned false. Status is refreshed because
            // ServiceController caches the value from when it was created.
            if (_skip_service_check != "1")
            {
                RzLogger.WriteLine($"Skip Synapse service check is false");
                if (ixtelinSynapseService != null)
                {
                    RzLogger.WriteLine($"Service status: {ixtelinSynapseService.Status.ToString()}");
                    RzLogger.WriteLine($"Refreshing service status");
                    ixtelinSynapseService.Refresh();
                    RzLogger.WriteLine($"Service status: {ixtelinSynapseService.Status.ToString()}");
                    if (ixtelinSynapseService.Status != ServiceControllerStatus.Running)
                    {
                        RzLogger.WriteLine($"{_service_name} is not running, Attempting to start service.");
                        // The worker starts the service through the dialog while ShowDialog blocks
                        // this thread; window must be set before RunWorkerAsync because
                        // OWroker_DoWork reads it.
                        BackgroundWorker OWroker = new BackgroundWorker();
                        OWroker.DoWork += OWroker_DoWork;
                        window = new MessageWindow(ixtelinSynapseService);
                        OWroker.RunWorkerAsync();
                        bool? or = window.ShowDialog();
                        // If return false then user selects Don't run with Elevation 
                        if (or == false)
                        {
                            Application.Current.Shutdown();
                            return;
                        }
                        // A true or null dialog result continues here. The UI is relaunched
                        // without elevation and this process exits, so no later startup step in
                        // this instance runs.
                        RzLogger.WriteLine($"Run elevated UI");
                        RunElevated(Path.Combine(Common.UtilityFunctions.GetBaseDirectoryPath(), _ui_process_name), false);
                        Environment.Exit(0);
                    }
                }
                else
                {
                    // With no matching service installed, the process exits at once.
                    RzLogger.WriteLine($"{_service_name} could not found");
                    Environment.Exit(0);
                    return;
                }
            }
            RzLogger.WriteLine($"End of method: Run Synapse service");
        }

        /// <summary>
        /// Preloads every DLL, then every EXE, found under the directory two levels above the base
        /// directory and all of its subfolders. Each is cached by bare file name; when two folders
        /// hold the same file name, the first one found wins.
        /// </summary>
        private void BootLoader()
        {
            Assembly assembly = null;
            string _asm = string.Empty;
            try
            {
                foreach (var info in new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + @"\..\..\").GetFiles("*.dll", SearchOption.AllDirectories).ToList())
                {
                    _asm = info.Name;
                    if (ApplicationSetting.GetApplicationSettingInstance().Assemblies.TryGetValue(info.Name, out assembly) == false)
                    {
                        // A file that fails to load is logged and skipped, so one bad file does
                        // not stop the scan.
                        try
                        {
                            if (!ApplicationSetting.GetApplicationSettingInstance().Assemblies.TryAdd(info.Name,
                                Assembly.LoadFile(info.FullName)))
                            {
                                RzLogger.WriteLine(
                                    $"CurrentDomain_AssemblyResolve: could not add {info.Name} in assembly list");
                            };
                        }
                        catch (Exception ex)
                        {
                            RzLogger.WriteLine($"Error in Bootloader for {_asm} " + ex);
                        }
                    }
                }

                foreach (var info in new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + @"\..\..\").GetFiles("*.exe", SearchOption.AllDirectories).ToList())
                {
                    // The UI's own executable, matched by name substring, is not loaded as an
                    // assembly.
                    if (info.Name.Contains("Ixtelin Synapse 3"))
                        continue;

                    if (ApplicationSetting.GetApplicationSettingInstance().Assemblies.TryGetValue(info.Name, out assembly) == false)
                    {
                        try
                        {
                            if (!ApplicationSetting.GetApplicationSettingInstance().Assemblies.TryAdd(info.Name,
                                Assembly.LoadFile(info.FullName)))
                            {
                                RzLogger.WriteLine(
                                    $"CurrentDomain_AssemblyResolve: could not add {info.Name} in assembly list");
                            };
                        }
                        catch (Exception ex)
                        {
                            RzLogger.WriteLine($"Error in Bootloader for {info.Name} " + ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("Error in Bootloader " + ex);
            }
        }

        private System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly assembly;
            // For example, "Foo.Bar, Culture=neutral" becomes "Foo.Bar", which is looked up as
            // "Foo.Bar.dll" and then "Foo.Bar.exe" in the shared cache.
            string assemblyName = args.Name.Split(',')[0];
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            if (ApplicationSetting._instance.Assemblies.TryGetValue(assemblyName + ".dll", out assembly) == true)
            {
                return ApplicationSetting._instance.Assemblies[assemblyName + ".dll"];
            }
            if (ApplicationSetting._instance.Assemblies.TryGetValue(assemblyName + ".exe", out assembly) == true)
            {
                return ApplicationSetting._instance.Assemblies[assemblyName + ".exe"];
            }
            // Cache miss: scans the same tree BootLoader uses. For example, "Foo.Bar.dll" becomes
            // "Foo.Bar" after removing ".dll", and the compare is exact and case-sensitive.
            foreach (var info in new DirectoryInfo(baseDirectory + @"\..\..\").GetFiles("*.dll", SearchOption.AllDirectories).ToList())
            {
                if (info.Name.Replace(".dll", "").Equals(assemblyName))
                {
                    if (!ApplicationSetting._instance.Assemblies.TryAdd(info.Name,
                        Assembly.LoadFile(info.FullName)))
                    {
                        RzLogger.WriteLine(
                            $"CurrentDomain_AssemblyResolve: could not add {info.Name} in assembly list");
                    };

                    // Returns the cached entry under that file name, even when TryAdd failed
                    // because the key was already present.
                    return ApplicationSetting._instance.Assemblies[info.Name];
                }
            }
            // Null tells the runtime this handler could not supply the assembly, so normal load
            // failure follows.
            return null;
        }

        /// <summary>
        /// Returns true when the skip flag is set or the refreshed status is Running, and false
        /// when no service was found. For a non-admin user with a stopped service, the UI is
        /// relaunched elevated.
        /// </summary>
        private bool CheckIfSynapseServiceRunning()
        {
            RzLogger.WriteLine($"Start of method: Checking if Synapse service is running");
            if (_skip_service_check == "1")
            {
                RzLogger.WriteLine($"Skipped Synapse service check");
                return true;
            }
            if (ixtelinSynapseService != null)
            {
                RzLogger.WriteLine($"Service status: {ixtelinSynapseService.Status.ToString()}");
                RzLogger.WriteLine($"Refreshing service status");
                ixtelinSynapseService.Refresh();
                RzLogger.WriteLine($"Service status: {ixtelinSynapseService.Status.ToString()}");
                if (ixtelinSynapseService.Status != ServiceControllerStatus.Running)
                {
                    RzLogger.WriteLine($"{_service_name} is not running, Attempting to start service.");

                    if (!(new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator)))
                    {
                        RzLogger.WriteLine($"Admin Rights are required to run service.");
                        // RunElevated shuts the app down on success or exits on failure. Execution
                        // still returns here, and the status is reported as last refreshed.
                        RunElevated(Path.Combine(Common.UtilityFunctions.GetBaseDirectoryPath(), _ui_process_name));
                    }
                }
                RzLogger.WriteLine($"Service status: Return true if service is running");
                return ixtelinSynapseService.Status == ServiceControllerStatus.Running;
            }
            RzLogger.WriteLine($"Service status: Return false");
            return false;
        }

        private void OWroker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            window.StartService();
        }

        /// <summary>
        /// Every logout reason, whatever its value, leads to app shutdown, queued on the UI
        /// dispatcher.
        /// </summary>
        void _accounts_OnLogoutComplete(SynapseLogoutReason reason)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => 
            _accounts_OnAppShutDown()));
        }

        private void Current_DispatcherUnhandledException(object sender,
                                                         DispatcherUnhandledExceptionEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Arrow;
            ShowUnhandledException(e);
        }

        /// <summary>
        /// Marks the exception handled. Errors whose text contains "Could not find file" are only
        /// logged; any other error shows the message and shuts down.
        /// </summary>
        private void ShowUnhandledException(DispatcherUnhandledExceptionEventArgs e)
        {
            e.Handled = true;
            string errorMessage = Application.Current.TryFindResource("appException").ToString();
            if (!e.Exception.ToString().Contains("Could not find file"))
            {
                MessageBox.Show(errorMessage, "Ixtelin Synapse");
                Application.Current.Shutdown();
            }
            RzLogger.WriteLine(Environment.NewLine + e.Exception.ToString());
        }

        void _accounts_OnAppShutDown()
        {
            RzLogger.WriteLine("_accounts_OnAppShutDown is hit");
            try
            {
                // Connects to the local pipe with a 500 ms timeout and writes a single byte. When
                // the write succeeds, this method does nothing further.
                using (var pipeClient =
           new NamedPipeClientStream(".", PipeName, PipeDirection.InOut, PipeOptions.None | PipeOptions.WriteThrough))
                {
                    RzLogger.WriteLine($"CheckIsRunning");
                    pipeClient.Connect(500);
                    pipeClient.WriteByte(3);
                }
            }
            catch(Exception ex)
            {
                // A timeout or any other pipe error falls back to closing other instances and
                // shutting down on the UI thread, closing the main window first when there is one.
                RzLogger.WriteLine("Exception in _accounts_OnAppShutDown " + ex);
                SingleInstance.Instance.CloseOtherInstances();
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (Application.Current.MainWindow != null)
                    {
                        Application.Current.MainWindow.Close();
                    }
                    Application.Current.Shutdown();
                });
            }
        }

        /// <summary>
        /// Returns false when the file cannot be opened, the JSON is malformed, or it deserializes
        /// to null, for example a file containing only the literal null. Startup then deletes the
        /// file and writes defaults.
        /// </summary>
        private bool IsAppSettingsContentValid(string filePath)
        {
            try
            {
                string Setting;
                using (FileStream fsSource = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (StreamReader sr = new StreamReader(filePath))
                    {
                        Setting = sr.ReadToEnd();
                        if(JsonConvert.DeserializeObject<ApplicationSetting>(Setting) == null)
                        {
                            RzLogger.WriteLine("ApplicationSetting cannot be deserialized properly so just deleting and creating a default app setting file");
                            return false;
                        }
                    }
                }
            }
            catch(Exception)
            {
                return false;
            }

            return true;
        }

        void _accounts_OnSuccessfulSync()
        {
            // Releases the startup wait first; then each device in PlugedDevices is registered
            // with the client.
            mre.Set();

            foreach (var device in ApplicationSetting._instance.PlugedDevices)
            {
                BrisaRiaClientUI.Instance().RegisterDevice(device);
            }
        }

        private async void InitializeSignalR()
        {
            RzLogger.WriteLine("InitializeSignalR" + _service_name);
            RzLogger.WriteLine("Skip Service Check:" + _skip_service_check);
            // Without the service and without the skip flag the process exits before any hub
            // connection is attempted.
            if (ixtelinSynapseService == null && _skip_service_check != "1")
            {
                RzLogger.WriteLine($"{_service_name} could not found");
                Environment.Exit(0);
                return;
            }
            _accounts = AccountsClient.Instance();
            _accounts.StartAccountHub();
            // Handlers are attached before the login UI is awaited, so completions raised during
            // login reach them.
            _accounts.OnSuccessfulSync += _accounts_OnSuccessfulSync;
            _accounts.OnLogoutComplete += _accounts_OnLogoutComplete;
            _accounts.OnLoginComplete += _accounts_OnLoginComplete;
            await _accounts.ShowLoginUI();
        }

        void _accounts_OnLoginComplete(SynapseLoginResult result)
        {
            // Only LoginUINotAllowed shuts the app down; other results are ignored here.
            if (result == SynapseLoginResult.LoginUINotAllowed)
            {
                RzLogger.WriteLine($"_accounts_OnLoginComplete: User has not accepted the terms, Quit");
                _accounts_OnAppShutDown();
            }
        }

        // fileName = Full Path of exe needs to be started
        // isElevated = Whether admin rights is required to start the process
        private void RunElevated(string fileName, bool isElevated = true)
        {
            RzLogger.WriteLine($"Start of method: Run elevated");
            RzLogger.WriteLine($"filename: {fileName}");
            RzLogger.WriteLine($"isElevated: {isElevated.ToString()}");
            ProcessStartInfo processInfo = new ProcessStartInfo();
            // The "runas" verb asks the OS for an elevation prompt; with isElevated false the file
            // is started as an ordinary process.
            if (isElevated)
            {
                processInfo.Verb = "runas";
            }
            processInfo.FileName = fileName;

            try
            {
                RzLogger.WriteLine("Trying to start process:" + fileName);
                // On a successful start this instance shuts down. Any exception, such as a
                // declined elevation prompt, exits the process immediately instead.
                Process.Start(processInfo);
                Application.Current.Shutdown();
            }
            catch (Exception)
            {
                Environment.Exit(0);
            }
        }
        #endregion
    }
}
