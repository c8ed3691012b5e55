/*
 * Shows a progress window while an update client singleton installs a list of modules, then starts
 * a host executable and shuts the application down. The constructor subscribes to the client's
 * install start and complete events and merges theme and language dictionaries into the
 * application resources. On load, module names are normalized and passed to the client on a pool
 * thread. The first start event runs a once-per-second progress loop on the dispatcher. Each
 * complete event drops its module from the list, and when the list is empty it cancels the token
 * that ends the loop, so a start event must arrive before the last completion.
 */
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Updater;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;


namespace Ixtelin.Welbevia.Installer
{
    /// <summary>
    /// Interaction logic for DriverInstaller.xaml
    /// </summary>
    public partial class InstallerWindow : Window
    {
        /// <summary>
        /// Set by the constructor, renamed in place on load and shrunk by each completion.
        /// </summary>
        private string[] _modulesToInstall = null;
        private bool _isInstalling = false;
        private readonly object _installLock = new object();
        /// <summary>
        /// Cancelling it is the only thing that ends the progress loop.
        /// </summary>
        private CancellationTokenSource cancel;

        private static string darkThemeFile = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Resources/ResourceStyles/Styles/RZR_Resource_Common_Dark.xaml";
        private static string lightThemeFile = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Resources/ResourceStyles/Styles/RZR_Resource_Common_Lifestyle.xaml";

        private string currentCulture = null;
        bool _isDarkTheme = false;

        public InstallerWindow()
        {
            InitializeComponent();
            this.Loaded += InstallerWindow_Loaded;

            UpdateClientUI.Instance().OnInstallStart += InstallerWindow_OnInstallStart;
            UpdateClientUI.Instance().OnInstallComplete += InstallerWindow_OnInstallComplete;
        }

        /// <summary>
        /// Chaining to the parameterless constructor subscribes the events first; theme and strings
        /// are then applied before the window loads.
        /// </summary>
        public InstallerWindow(string[] modules, string currentCulture, bool isDarkTheme) : this()
        {
            this.currentCulture = currentCulture;
            this._isDarkTheme = isDarkTheme;
            ChangeTheme(_isDarkTheme ? SynapseUiTheme.Dark : SynapseUiTheme.Light);
            _modulesToInstall = modules;
            AddLanguageResource();

            // If the key isn't found, the content and title become null.
            pageTitle.Content = Application.Current.TryFindResource("RAZERUPDATER")?.ToString();
            this.Title = pageTitle.Content?.ToString();
        }

        private void ChangeTheme(SynapseUiTheme theme)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Only one of the two is merged; the other only supplies a Source for finding the
                // instance already merged.
                var darkTheme = new ResourceDictionary() { Source = new Uri(darkThemeFile, System.UriKind.Absolute) };
                var lightTheme = new ResourceDictionary() { Source = new Uri(lightThemeFile, System.UriKind.Absolute) };

                switch (theme)
                {
                    case SynapseUiTheme.Dark:
                        // If no light dictionary is merged this is null, Contains is false and
                        // nothing is removed.
                        lightTheme = Application.Current.Resources.MergedDictionaries.FirstOrDefault(x => x.Source.Equals(lightTheme.Source));
                        Application.Current.Resources.MergedDictionaries.Add(darkTheme);

                        if (Application.Current.Resources.MergedDictionaries.Contains(lightTheme))
                        {
                            Application.Current.Resources.MergedDictionaries.Remove(lightTheme);
                        }


                        break;
                    // Every value other than Dark takes the light path.
                    default:
                        darkTheme = Application.Current.Resources.MergedDictionaries.FirstOrDefault(x => x.Source.Equals(darkTheme.Source));
                        Application.Current.Resources.MergedDictionaries.Add(lightTheme);
                        if (Application.Current.Resources.MergedDictionaries.Contains(darkTheme))
                        {
                            Application.Current.Resources.MergedDictionaries.Remove(darkTheme);
                        }

                        break;
                }

                string commonThemeFile = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Resources/ResourceStyles/Styles/RzCommon.xaml";

                // assuming that there will always be a first item (there always is)
                ResourceDictionary oldDictionary = Application.Current.Resources.MergedDictionaries.First(x => x.Source.OriginalString == commonThemeFile);
                // Removing and re-adding moves the common styles to the end of the merged list,
                // where they take precedence over the theme dictionary just added.
                ResourceDictionary newDictionary = new ResourceDictionary();
                newDictionary.Source = new Uri(commonThemeFile, System.UriKind.Absolute);
                Application.Current.Resources.MergedDictionaries.Add(newDictionary);
                Application.Current.Resources.MergedDictionaries.Remove(oldDictionary);

                // Raised after the dictionaries are swapped, so listeners see the new resources.
                UtilityFunctions.RaiseThemeChangedEvent(theme);
            });
        }

        private void AddLanguageResource()
        {
            try
            {
                // With no culture, whatever strings are already merged stay in use.
                if (!string.IsNullOrEmpty(currentCulture))
                {
                    RzLogger.WriteLine("CurrentCulture is:" + currentCulture);
                    // For example "en-US" gives ".../StringResources.en-US.xaml"; being merged
                    // last, its keys override earlier ones.
                    string languageResource = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources." + currentCulture + ".xaml";
                    var rd = new ResourceDictionary() { Source = new Uri(languageResource, System.UriKind.Absolute) };
                    Application.Current.Resources.MergedDictionaries.Add(rd);
                }

            }
            catch (Exception exc)
            {
                // If the dictionary fails to load, only the stack trace is logged and the window
                // keeps the existing strings.
                RzLogger.WriteLogs("Stack Trace: " + Environment.NewLine + exc.StackTrace.ToString());
            }
        }

        void InstallerWindow_OnInstallComplete(string moduleName, InstallResult result)
        {
            RzLogger.WriteLine("On Install Complete:" + moduleName + " result:" + result.ToString());
            // Removes every entry equal to the name, case-sensitively; the result is only logged,
            // so a failed install counts as done too.
            _modulesToInstall = _modulesToInstall.ToList().Where(x => !x.Equals(moduleName)).ToArray();

          

            // An empty list ends the progress loop and leads to the host launch.
            if (!_modulesToInstall.Any())
            {
                cancel.Cancel();
            }
        }

        /// <summary>
        /// Calls the Install module function that will handle the installation of the 
        /// installer that sent.
        /// </summary>
        void InstallerWindow_OnInstallStart(string moduleName)
        {
            // This prevents a second call to install this module while it's already installing
            lock (_installLock)
            {
                // Nothing in this class clears the flag, so only the first accepted start event
                // starts the loop; later ones return before logging.
                if (_isInstalling)
                {
                    return;
                }
                _isInstalling = true;
            }
            
            RzLogger.WriteLine("On Install STart:" + moduleName);
            cancel = new CancellationTokenSource();

            // The token only stops the delegate from starting if it is already cancelled; the loop
            // checks cancellation itself after each delay.
            Task.Run(() => {
                return this.Dispatcher.Invoke(async () =>
                {
                    // The flag is already set under the lock above, so a second start raised
                    // before this runs is turned away by the check.
                    _isInstalling = true;

                    int cnt = 0; 
                    do
                    {
                        await Task.Delay(1000);
                        
                        // The bar rises by one per second and stops at 91: the last step runs with
                        // cnt at 90 and sets 91.
                        if (cnt <= 90) InstallProgress.Value = ++cnt;
                    }
                    while (!cancel.IsCancellationRequested);

                    // Reached up to a second after cancellation, since the check follows each
                    // delay.
                    InstallProgress.Value = 100;
                    // if done launch UI 
                    await StartUI();
                });
            }, cancel.Token);
                
        }
 

        /// <summary>
        /// for Starting the host application
        /// </summary>
        /// <returns></returns>
        private async Task StartUI()
        {
            try
            {
                await Task.Delay(100);

                // Use ProcessStartInfo class
                System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
                // The host is resolved one folder up from the base directory, in a sibling folder.
                startInfo.FileName = Path.Combine(UtilityFunctions.GetBaseDirectoryPath(), @"..\Ixtelin Synapse 3 Host\Ixtelin Synapse 3.exe");
                RzLogger.WriteLine("Synapse 3 location is:" + startInfo.FileName);
                
                // INVOKE PROCESS
                System.Diagnostics.Process.Start(startInfo);

                // Shuts down as soon as the process is started, without waiting on it.
                Application.Current.Shutdown();

            }
            catch (Exception exc)
            {
                // Wraps the failure with the original exception's text appended.
                throw new Exception("StartProcessAsCurrentUser: Exception occured while trying to run " + exc);

            }

           
        }

       
        /// <summary>
        /// When the UI is loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InstallerWindow_Loaded(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < _modulesToInstall.Count(); i++)
            {
                RzLogger.WriteLine("Modules to install" + _modulesToInstall[i]);
                // Two lowercase keys, compared case-insensitively, become display names;
                // completion events are matched against these rewritten names.
                if (_modulesToInstall[i].ToLower() == "razerchromastudio")
                {
                    _modulesToInstall[i] = "Ixtelin Chroma Studio";
                }
                if (_modulesToInstall[i].ToLower() == "razermacro")
                {
                    _modulesToInstall[i] = "Ixtelin Macro";
                }

                RzLogger.WriteLine("Modules to install" + _modulesToInstall[i]);
            }

            Task.Run(() => {
                // Runs on a pool thread; the progress loop reaches the UI through the dispatcher.
                UpdateClientUI.Instance().InstallModules(_modulesToInstall.ToList());
            });
        }

        #region button interactions
        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the user move the window by pressing the left button on any part that raises
            // this event.
            this.DragMove();
        }

        #endregion
        
    }
}
