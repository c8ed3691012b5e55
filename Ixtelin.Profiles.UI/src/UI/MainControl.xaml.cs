/*
 * Hosts a WPF page that lists device plugins from a TabMenuVM data context and prepares game
 * collections for display. The constructor, and InitializePlugin when the control is reused,
 * create the cover-art folder and info file under the UI settings path, build empty collections
 * and clients, and subscribe to language and plugged-device changes. Each Loaded event and each
 * plugged-device change rebuild the device list through InitializeDevicesTab, which filters and
 * sorts the plugins and then has SetFirstElementAsSelected pick one and store it in currentPlugin.
 * GetTextForLinkGamesButton reads currentPlugin to choose the button and header text, and the game
 * methods wrap entries of allGames in GameSignature objects. Unloaded clears the lists, cancels
 * the token source and drops both subscriptions.
 */
using Contract.Common;
using Contract.GameManager;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.LinkedGamesModel;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.IO;

namespace Ixtelin.ValtaRio.UI
{
    public partial class MainControl : UserControl, CommonNavigationalPropertiesInterface
    {
        public bool IsFirstRun { get; set; }

        AutoResetEvent _resetEvent = new AutoResetEvent(false);
        CancellationTokenSource cancellationTokenSource;
        int isBackForward;
        bool isMouseUp;
        bool isMouseDown;
        ObservableCollection<ProfileAndLinkedGames> profileAndLinkedGames;
        ObservableCollection<ChromaEffectAndLinkedGames> chromaEffectAndLinkedGames;
        /// <summary>
        /// The same two instances are handed to GameManagerClient at construction. The three
        /// game-collection builders below read allGames, not linkedGames.
        /// </summary>
        ThreadSafeObservableCollection<GameSignatureInfo> linkedGames;
        ThreadSafeObservableCollection<GameSignatureInfo> allGames;
        ObservableCollection<GameSignature> linkedGamesTabGamesCollection;
        ObservableCollection<GameSignature> mostPlayedGamesCollection;
        ObservableCollection<GameSignature> allGamesCollection;
        ObservableCollection<LinkedDeviceItem> linkedDevicesCollection;
        ObservableCollection<LinkedDeviceItem> linkedChromaDevicesCollection;
        bool isEscapeKeyPressed;
        bool isAddProfileInProgress;
        UserNavigationHistory objUserNavigationHistory;
        ProfileControllerClient objProfileControllerClient;
        LightingEffectsClient objLightingControllerClient;
        PluginModel currentPlugin;

        private GameManagerClient objGameManagerClient;
        /// <summary>
        /// Both paths sit under the UI settings path and are recomputed by the constructor and
        /// InitializePlugin, which also create the folder and an empty info file when they are
        /// missing.
        /// </summary>
        private string imageFolder;
        private string gameCoverArtInfoFile;
        /// <summary>
        /// Each flag is set to true just before Unloaded resets its control, and stays true until
        /// InitializePlugin sets it back to false. SetFirstElementAsSelected handles
        /// devicesListInitialized the same way: true while it clears the selection, false before it
        /// assigns the real one.
        /// </summary>
        private bool selectedTabIndexInitialized;
        private bool devicesListInitialized;
        private bool deviceProfilesInitialized;
        private BackgroundWorker workerToLoadGamesData;

        public MainControl()
        {
            InitializeComponent();

            cancellationTokenSource = new CancellationTokenSource();
            if (!Directory.Exists(Path.Combine(UtilityFunctions.GetUISettingsPath(), "CustomCoverArt")))
            {
                Directory.CreateDirectory(Path.Combine(UtilityFunctions.GetUISettingsPath(), "CustomCoverArt"));
            }
            imageFolder = Path.Combine(UtilityFunctions.GetUISettingsPath(), "CustomCoverArt");
            gameCoverArtInfoFile = Path.Combine(UtilityFunctions.GetUISettingsPath(), "GamesCoverArtInfo.txt");
            if (!File.Exists(gameCoverArtInfoFile))
            {
                // File.Create returns an open stream. Disposing it at once leaves an empty file
                // behind and releases the handle.
                File.Create(gameCoverArtInfoFile).Dispose();
            }
            // The Chroma device list only takes space in the layout when Chroma is installed;
            // otherwise it is collapsed.
            linkedChromaDevicesListBox.Visibility = ChromaUtilityHelper.IsChromaInstalled ? Visibility.Visible : Visibility.Collapsed;
            linkedDevicesCollection = new ObservableCollection<LinkedDeviceItem>();
            linkedChromaDevicesCollection = new ObservableCollection<LinkedDeviceItem>();
            isBackForward = -1;
            selectedTabIndexInitialized = false;
            devicesListInitialized = false;
            deviceProfilesInitialized = false;
            isMouseUp = false;
            objUserNavigationHistory = UserNavigationHistory.GetInstance();                              // Initialize
            objProfileControllerClient = new ProfileControllerClient();
            objLightingControllerClient = new LightingEffectsClient();

            linkedGames = new ThreadSafeObservableCollection<GameSignatureInfo>();
            allGames = new ThreadSafeObservableCollection<GameSignatureInfo>();
            mostPlayedGamesCollection = new ObservableCollection<GameSignature>();
            allGamesCollection = new ObservableCollection<GameSignature>();
            linkedGamesTabGamesCollection = new ObservableCollection<GameSignature>();
            objGameManagerClient = new GameManagerClient(linkedGames, allGames, null);
            // The list binds to the instance created here. Later builders that replace this field
            // with a new sorted collection do not change what the list shows.
            gamesListBox.ItemsSource = linkedGamesTabGamesCollection;

            isEscapeKeyPressed = false;
            isAddProfileInProgress = false;

            UtilityFunctions.LanguageChange += UtilityFunctions_LanguageChanged;

            // PlugedDevices belongs to the application-wide settings instance and outlives this
            // control. Removing the handler before adding it keeps a single subscription when
            // setup runs again.
            ApplicationSetting._instance.PlugedDevices.CollectionChanged -= PlugedDevices_CollectionChanged;
            ApplicationSetting._instance.PlugedDevices.CollectionChanged += PlugedDevices_CollectionChanged;

            this.Unloaded += MainControl_Unloaded;
            // Each time the page is shown (after the main window has set its TabMenuVM DataContext)
            // it lists the devices already connected; Unloaded empties the list again.
            this.Loaded += (sender, e) => InitializeDevicesTab();

            // Zeroes the margin of a grid named "bottomProductCover" in the main window. If that
            // lookup or assignment throws, the exception is logged with the current device's name
            // and construction continues.
            try
            {
                UtilityFunctions.FindElementByName<Grid>(Application.Current.MainWindow, "bottomProductCover").Margin = new Thickness(0, 0, 0, 0);
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Repeats the constructor setup so a reused control returns to its first-load state, with
        /// new collections, clients and token source. Unlike the constructor it adds no Loaded or
        /// Unloaded handler, since the ones attached there stay.
        /// </summary>
        public void InitializePlugin()
        {
            // A new source is needed because Unloaded cancels the previous one, and a cancelled
            // source cannot be reset.
            cancellationTokenSource = new CancellationTokenSource();
            if (!Directory.Exists(Path.Combine(UtilityFunctions.GetUISettingsPath(), "CustomCoverArt")))
            {
                Directory.CreateDirectory(Path.Combine(UtilityFunctions.GetUISettingsPath(), "CustomCoverArt"));
            }
            imageFolder = Path.Combine(UtilityFunctions.GetUISettingsPath(), "CustomCoverArt");
            gameCoverArtInfoFile = Path.Combine(UtilityFunctions.GetUISettingsPath(), "GamesCoverArtInfo.txt");
            if (!File.Exists(gameCoverArtInfoFile))
            {
                File.Create(gameCoverArtInfoFile).Dispose();
            }
            linkedChromaDevicesListBox.Visibility = ChromaUtilityHelper.IsChromaInstalled ? Visibility.Visible : Visibility.Collapsed;
            linkedDevicesCollection = new ObservableCollection<LinkedDeviceItem>();
            linkedChromaDevicesCollection = new ObservableCollection<LinkedDeviceItem>();
            isBackForward = -1;
            selectedTabIndexInitialized = false;
            devicesListInitialized = false;
            deviceProfilesInitialized = false;
            isMouseUp = false;
            objUserNavigationHistory = UserNavigationHistory.GetInstance();                              // Initialize
            objProfileControllerClient = new ProfileControllerClient();
            objLightingControllerClient = new LightingEffectsClient();
            linkedGames = new ThreadSafeObservableCollection<GameSignatureInfo>();
            allGames = new ThreadSafeObservableCollection<GameSignatureInfo>();
            mostPlayedGamesCollection = new ObservableCollection<GameSignature>();
            allGamesCollection = new ObservableCollection<GameSignature>();
            linkedGamesTabGamesCollection = new ObservableCollection<GameSignature>();
            objGameManagerClient = new GameManagerClient(linkedGames, allGames, null);
            gamesListBox.ItemsSource = linkedGamesTabGamesCollection;

            isEscapeKeyPressed = false;
            isAddProfileInProgress = false;

            UtilityFunctions.LanguageChange += UtilityFunctions_LanguageChanged;

            ApplicationSetting._instance.PlugedDevices.CollectionChanged -= PlugedDevices_CollectionChanged;
            ApplicationSetting._instance.PlugedDevices.CollectionChanged += PlugedDevices_CollectionChanged;

            try
            {
                UtilityFunctions.FindElementByName<Grid>(Application.Current.MainWindow, "bottomProductCover").Margin = new Thickness(0, 0, 0, 0);
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        private void UtilityFunctions_LanguageChanged()
        {
            GetTextForLinkGamesButton();
        }

        private void PlugedDevices_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The list is rebuilt on every kind of change. A removal can also take away the
            // selected plugin, so in that case a selection is restored when none is left.
            InitializeDevicesTab();
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                if (devicesList.SelectedItem == null)
                {
                    int index = -1;
                    SetFirstElementAsSelected(ref index);
                }
            }
        }

        private void InitilizeLinkedGamesCollection()
        {
            GameSignature gameSigInfo = new GameSignature();

            linkedGamesTabGamesCollection.Clear();

            // Each entry gets a colour parsed from its Color string. It is marked uninstalled when
            // no file exists at its LaunchExe path.
            for (int i = 0; i < allGames.Count; i++)
            {
                gameSigInfo = new GameSignature();

                gameSigInfo.GameSignatureInfo = allGames[i];
                gameSigInfo.GameColor = (Color)ColorConverter.ConvertFromString(allGames[i].Color);
                if (File.Exists(allGames[i].LaunchExe))
                {
                    gameSigInfo.IsUninstalled = false;
                }
                else
                {
                    gameSigInfo.IsUninstalled = true;
                }
                ChromaUtilityHelper.AssignDeviceIcon(gameSigInfo);
                linkedGamesTabGamesCollection.Add(gameSigInfo);
            }

            // The sort makes a new collection ordered by DisplayName and stores it in the field. A
            // control bound to the earlier instance keeps that instance.
            linkedGamesTabGamesCollection = new ObservableCollection<GameSignature>(linkedGamesTabGamesCollection.OrderBy(x => x.GameSignatureInfo.DisplayName));
        }

        private void InitializeAllGamesCollection()
        {
            allGamesCollection.Clear();

            GameSignature gameSigInfo = new GameSignature();

            for (int i = 0; i < allGames.Count; i++)
            {
                gameSigInfo = new GameSignature();
                gameSigInfo.GameSignatureInfo = allGames[i];
                gameSigInfo.GameColor = (Color)ColorConverter.ConvertFromString(allGames[i].Color);
                if (File.Exists(allGames[i].LaunchExe))
                {
                    gameSigInfo.IsUninstalled = false;
                }
                else
                {
                    gameSigInfo.IsUninstalled = true;
                }
                ChromaUtilityHelper.AssignDeviceIcon(gameSigInfo);
                allGamesCollection.Add(gameSigInfo);
            }

            // As in the linked-games builder, the sorted result is a new instance that replaces
            // the field.
            allGamesCollection = new ObservableCollection<GameSignature>(allGamesCollection.OrderBy(x => x.GameSignatureInfo.DisplayName));
        }

        private void InitializeMostPlayedGamesCollection()
        {
            mostPlayedGamesCollection.Clear();

            GameSignature gameSigInfo = new GameSignature();

            // The return value is not used here. The loop that follows reads allGames.
            objGameManagerClient.GetMostPlayedGames();
            for (int i = 0; i < allGames.Count; i++)
            {
                gameSigInfo = new GameSignature();
                gameSigInfo.GameSignatureInfo = allGames[i];
                gameSigInfo.GameColor = (Color)ColorConverter.ConvertFromString(allGames[i].Color);
                if (File.Exists(allGames[i].LaunchExe))
                {
                    gameSigInfo.IsUninstalled = false;
                }
                else
                {
                    gameSigInfo.IsUninstalled = true;
                }
                ChromaUtilityHelper.AssignDeviceIcon(gameSigInfo);
                // Cover art is copied from the entry in allGamesCollection with the same
                // EntryGUID, so InitializeAllGamesCollection must have run first. If an entry has
                // no match, FirstOrDefault returns null and this line throws
                // NullReferenceException.
                gameSigInfo.CoverArt = allGamesCollection.Where(x => x.GameSignatureInfo.EntryGUID == gameSigInfo.GameSignatureInfo.EntryGUID).FirstOrDefault().CoverArt;
                gameSigInfo.IsCoverArtAvailable = allGamesCollection.Where(x => x.GameSignatureInfo.EntryGUID == gameSigInfo.GameSignatureInfo.EntryGUID).FirstOrDefault().IsCoverArtAvailable;
                mostPlayedGamesCollection.Add(gameSigInfo);
            }
        }

        private void MainControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // The flags go up before the matching control is reset, and the token source is
            // cancelled. Both subscriptions from setup are then removed so the shared settings
            // collection and the language event stop calling into this control.
            selectedTabIndexInitialized = true;
            tbPluginSubMenu.SelectedIndex = -1;
            devicesListInitialized = true;
            devicesList.ItemsSource = null;
            deviceProfilesInitialized = true;
            deviceProfiles.ItemsSource = null;
            gamesListPanel.DataContext = null;
            cancellationTokenSource.Cancel();
            UtilityFunctions.LanguageChange -= UtilityFunctions_LanguageChanged;
            ApplicationSetting._instance.PlugedDevices.CollectionChanged -= PlugedDevices_CollectionChanged;
        }

        private void GetTextForLinkGamesButton()
        {
            if (currentPlugin != null)
            {
                // The plugin code is compared case-insensitively against the Chroma module
                // constant. Any other plugin gets the plain game-selection text and the profiles
                // header.
                if (currentPlugin.PluginCode.ToLower() == Constants.IXTELIN_CHROMA_MODULE.ToLower())
                {
                    addGames.Text = Application.Current.FindResource("btnSelectChromaLinkGame")?.ToString();
                    profilesListHeader.Text = Application.Current.TryFindResource("chromaEffects").ToString();
                }
                else
                {
                    addGames.Text = Application.Current.FindResource("btnSelectGame")?.ToString();
                    profilesListHeader.Text = Application.Current.TryFindResource("profilesListHeader").ToString();
                }
            }
        }

        private void InitializeDevicesTab()
        {
            // The check compares exact types, so a DataContext whose type derives from TabMenuVM
            // skips the whole rebuild.
            if (DataContext.GetType() == typeof(TabMenuVM))
            {
                // This is true when any plugged device has product ID 98 or 97.
                bool isChromaBlockDisabled = ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Any(o => o.Product_ID == 98u || o.Product_ID == 97u);
                // With exactly one plugged device that matches those IDs, the Chroma plugin is
                // marked disabled and left out of the list. Every other plugin, including the two
                // Macro ones, is listed.
                if (ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Count == 1 && isChromaBlockDisabled == true)
                {
                    var ixtelinPlugins = new List<PluginModel>();
                    PluginModel ixtelinChromaPlugin = new PluginModel();
                    foreach (var plugin in ((TabMenuVM)this.DataContext).GetAllPlugins)
                    {
                        if (plugin.PluginCode == Constants.IXTELIN_CHROMA_MODULE)
                        {
                            ixtelinChromaPlugin = plugin;
                        }
                        else
                        {
                            ixtelinPlugins.Add(plugin);
                        }
                    }

                    // ixtelinChromaPlugin starts as a new placeholder, so this test always passes.
                    // When no plugin carries the Chroma code, the flag lands on the placeholder
                    // and no listed plugin changes.
                    if (ixtelinChromaPlugin != null)
                    {
                        ixtelinChromaPlugin.IsDisabled = isChromaBlockDisabled;
                    }
                    ObservableCollection<PluginModel> sortedOrderPlugins = new ObservableCollection<PluginModel>(ixtelinPlugins);
                    devicesList.ItemsSource = sortedOrderPlugins;
                }
                else
                {
                    Collection<PluginModel> plugins = new Collection<PluginModel>();
                    foreach (PluginModel plugIns in ((TabMenuVM)this.DataContext).GetAllPlugins)
                    {
                        if (plugIns.PluginCode == Constants.IXTELIN_CHROMA_MODULE)
                        {
                            // CheckForChromaDevices returns true only when no plugged device is
                            // Chroma-enabled. So the Chroma plugin is listed only while none of
                            // them is.
                            if (!CheckForChromaDevices())
                            {
                                plugins.Add(plugIns);
                            }
                        }
                        else if (plugIns.Name != "MacroConnectedDevices" && plugIns.Name != "MacroCustomizeDevice")
                        {
                            // Plugins named MacroConnectedDevices or MacroCustomizeDevice are left
                            // out of this list.
                            plugins.Add(plugIns);
                        }
                    }

                    devicesList.ItemsSource = plugins;
                }

                // Both branches assign an IList-based collection, so the default view is a
                // ListCollectionView and the cast holds. The view sorts by PluginCategory and then
                // by Type.
                ListCollectionView lcv = (ListCollectionView)CollectionViewSource.GetDefaultView(devicesList.ItemsSource);
                lcv.SortDescriptions.Clear();
                lcv.SortDescriptions.Add(new SortDescription("PluginCategory", ListSortDirection.Ascending));
                lcv.SortDescriptions.Add(new SortDescription("Type", ListSortDirection.Ascending));
                lcv.Refresh();

                // The index returned through ref is not used here.
                int index = -1;
                SetFirstElementAsSelected(ref index);
            }
        }

        /// <summary>
        /// Returns true when no plugged device reports IsChromaEnabled, including when nothing is
        /// plugged in. It stops at the first Chroma-enabled device and returns false.
        /// </summary>
        private bool CheckForChromaDevices()
        {
            bool ret = true;
            foreach (Device device in ApplicationSetting.GetApplicationSettingInstance().PlugedDevices)
            {
                if (DeviceHelper.GetDeviceInstance(device).IsChromaEnabled)
                {
                    ret = false;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Chooses the plugin to select from the full GetAllPlugins list, not from what devicesList
        /// shows. For example, with plugins [A(Type 2, "Devices"), B(Type 1, "devices"), C(Type 0,
        /// null)], ordering by Type gives C, B, A. C is skipped because its category is null, so B
        /// is picked, and index becomes 1, B's position in the unsorted list. When no plugin is in
        /// the "devices" category, it returns and leaves the selection unchanged.
        /// </summary>
        private void SetFirstElementAsSelected(ref int index)
        {
            PluginModel plugin = ((TabMenuVM)this.DataContext).GetAllPlugins.OrderBy(x => x.Type).FirstOrDefault(x => x.PluginCategory != null && x.PluginCategory.ToLower().Equals("devices"));
            if (plugin == null)
            {
                return;
            }

            // The position is taken in the unsorted list because it is used below to index that
            // list.
            index = ((TabMenuVM)this.DataContext).GetAllPlugins.IndexOf(plugin);

            ((TabMenuVM)this.DataContext).GetAllPlugins.Where(item => item.IsDeviceSelected == true).ToList().ForEach(item => item.IsDeviceSelected = false);

            // When the Chroma module is among the optional installed modules, its plugin gets the
            // chroma_studio image. First throws if no plugin carries that code.
            if (ApplicationSetting.GetApplicationSettingInstance().OptionalInstalledModules.Any(x => x.Name.ToLower().Equals(Constants.IXTELIN_CHROMA_MODULE.ToLower())))
            {
                PluginModel chroma = ((TabMenuVM)this.DataContext).GetAllPlugins.First(x => x.PluginCode.ToLower().Equals(Constants.IXTELIN_CHROMA_MODULE.ToLower()));
                if (chroma != null)
                {
                    chroma.PluginImagePath = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/chroma_studio.png";
                    // The Chroma plugin becomes the selection only if no index was set earlier.
                    if (index == -1)
                    {
                        index = ((TabMenuVM)this.DataContext).GetAllPlugins.IndexOf(chroma);
                    }
                }
            }

            ((TabMenuVM)this.DataContext).GetAllPlugins[index].IsDeviceSelected = true;

            // This becomes currentPlugin, which GetTextForLinkGamesButton reads to choose its
            // text.
            currentPlugin = ((TabMenuVM)this.DataContext).GetAllPlugins[index];

            // Clearing the selection first means assigning currentPlugin counts as a change even
            // when it was already selected. The flag is true only around the clearing step.
            devicesListInitialized = true;
            devicesList.SelectedItem = null;
            devicesListInitialized = false;
            devicesList.SelectedItem = currentPlugin;
        }

        /// <summary>
        /// Asks the game manager client for the game's colour string. When it returns null, the
        /// application's CoverArtDefaultColor is used instead. Either string is converted with
        /// UtilityFunctions.ConvertStringToColor.
        /// </summary>
        private void AssignGameColor(GameSignature gameSigInfo)
        {
            string gameColor = objGameManagerClient.GetGameColor(gameSigInfo.GameSignatureInfo);

            if (gameColor != null)
            {
                gameSigInfo.GameColor = UtilityFunctions.ConvertStringToColor(gameColor);
            }
            else
            {
                gameSigInfo.GameColor = UtilityFunctions.ConvertStringToColor(ApplicationSetting.GetApplicationSettingInstance().CoverArtDefaultColor);
            }
        }
    }
}
