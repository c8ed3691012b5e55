/*
 * Hosts the configuration page for one device: it builds a view model and service clients,
 * subscribes to device and language events, and loads profile, mapping and lighting data. The
 * parameterless constructor and InitializePlugin do the same setup and start Worker_DoWork on a
 * background thread, which marshals to the dispatcher whenever it binds sub-controls. The string
 * constructor is a lighter path for macro button assignment: it runs Worker_LoadMacroData and
 * raises an event when that finishes. Device event handlers refetch the device's mappings and
 * rebind the top view on the UI thread. MainControl_Unloaded resets the visual state and removes
 * the event handlers, so InitializePlugin must run before the control is used again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Gma.System.MouseKeyHook;
using Ixtelin.Welbevia.CommonResources.Common;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Configurator.Plugins;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.ViewModel;
using System.Windows.Input;
using System.Windows.Interop;
using Contract.Common;
using MouseButton = System.Windows.Input.MouseButton;
using System.Windows.Controls.Primitives;
using Color = System.Windows.Media.Color;
using Contract.MappingsLib;
using Contract.LightingEffectsLib;
using Contract.DefaultMappingsLib;

namespace Ixtelin.Charlotte.UI
{
    /// <summary>
    /// Interaction logic for MainControl.xaml
    /// </summary>
    public partial class MainControl : UserControl, CommonNavigationalPropertiesInterface, IMacro
    {
        /// <summary>
        /// Starts at -1 in the parameterless constructor and in InitializePlugin. It is read and
        /// written only through IsBackForward.
        /// </summary>
        private int isBackForward;
        private bool isMouseUp;
        private bool isMouseDown;
        private BrushConverter converter;
        private UserNavigationHistory objUserNavigationHistory;
        private ushort scanCode;
        private ushort virtualKey;
        private ExtendedKey extendedKey;
        private Modifier modifier;
        private string originalCombination;
        /// <summary>
        /// Set to false on construction and in InitializePlugin, and to true in
        /// MainControl_Unloaded just before the tab selection is cleared.
        /// </summary>
        private bool selectedTabIndexInitialized;
        private List<LightingEffects> objLightPacks;

        /// <summary>
        /// MainControl_Unloaded clears all three flags, so the next load of the control treats
        /// every tab as not yet loaded.
        /// </summary>
        private bool bCustomizeTab = false;//This is essential to actually load the tab only once
        private bool bLightingTab = false;//Essential as to load this pane only once
        private bool bPerformanceTab = false;//Essential as to load this pane only once

        /// <summary>
        /// Pack URI that points into the referenced CommonResources assembly, not into this one.
        /// </summary>
        private const string topViewImage = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/PluginImages/Charlotte_top@1x.png";
        private ICustomizeView CharlotteCustomizeViewControl;
        private IBaseModel getSetObjIBaseModel;
        /// <summary>
        /// Cleared together with getSetObjIBaseModel in MainControl_Unloaded.
        /// </summary>
        IBaseModel oldButtonActionBaseModel;
        string pressedKeyName = string.Empty;

        /// <summary>
        /// Shared instance from DeviceEventsClient.getInstance. Handlers are added in the
        /// parameterless constructor and in InitializePlugin and removed in MainControl_Unloaded.
        /// The macro constructor never sets this field, so it stays null on that path.
        /// </summary>
        private DeviceEventsClient dec;
        private ProfileControllerClient objProfileControllerClient;
        private MappingClient objMappingClient;
        private TurboModeModel objLocalMouseModel;
        private TurboModeModel objLocalKeyboardModel;
        private CharlotteVM objCharlotteVM;
        private string btnGroupListJson;
        private LightingEffectsClient effectsClient;
        /// <summary>
        /// Readonly, so only a constructor can assign it. InitializePlugin keeps the instance
        /// created at construction.
        /// </summary>
        private readonly MappingStateClient _mappingStateClient;
        private KeyboardKeysClient _keyLib;
        private ButtonModel lastSelectedButtonModel;
        /// <summary>
        /// Created inline, so it exists on both constructor paths.
        /// </summary>
        private List<Profile> objProfileList = new List<Profile>();

        /// <summary>
        /// Win32 call that returns the handle of the window now in the foreground.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow", ExactSpelling = true, CharSet = CharSet.Auto)]
        private static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Win32 call that writes the id of the process owning the given window to processId and
        /// returns the id of the thread that created it.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int GetWindowThreadProcessId(IntPtr handle, out int processId);

        public bool IsFirstRun
        {
            get;
            set;
        }

        public bool IsMouseDown
        {
            get { return isMouseDown; }
            set { isMouseDown = value; }
        }

        public bool IsMouseUp
        {
            get { return isMouseUp; }
            set { isMouseUp = value; }
        }

        /// <summary>
        /// Write-only. It forwards the value to the tab control, so setting it changes the selected
        /// sub-menu tab.
        /// </summary>
        public int SelectedTab
        {
            set { tbPluginSubMenu.SelectedIndex = value; }
        }

        public string SelectedGrid
        {
            set { }
        }

        public int IsBackForward
        {
            get { return isBackForward; }
            set { isBackForward = value; }
        }

        /// <summary>
        /// Returns the top-view control that TopViewFactory built for the current device during
        /// construction or InitializePlugin.
        /// </summary>
        public ICustomizeView GetCustomizeView
        {
            get { return CharlotteCustomizeViewControl; }
        }

        public PluginModel PluginModelObject
        {
            get;
            set;
        }

        /// <summary>
        /// Full setup path: loads the XAML, applies the language dictionary, hooks Loaded and
        /// Unloaded, creates the view model and clients, subscribes to device events, and starts
        /// Worker_DoWork. The busy animation stays visible until the worker hides it.
        /// </summary>
        public MainControl()
        {
            RzLogger.UIPerformanceTimeLog("Constructor Start");
            RzLogger.UIPerformanceTimeLog("InitializeComponent Start");
            this.InitializeComponent();
            this.SetLanguageDictionary();
            this.Loaded += MainControl_Loaded;
            this.Unloaded += MainControl_Unloaded;

            selectedTabIndexInitialized = false;
            RzLogger.UIPerformanceTimeLog("InitializeComponent End");

            isBackForward = -1;
            isMouseUp = false;
            lastSelectedButtonModel = null;

            converter = new BrushConverter();
            objLightPacks = new List<LightingEffects>();
            // Must follow InitializeComponent. The named element customizeTabBusyAnimation is
            // assigned only there and is handed to the view model.
            objCharlotteVM = new CharlotteVM(customizeTabBusyAnimation);
            this.DataContext = objCharlotteVM;

            // Handlers added here are the ones that MainControl_Unloaded removes.
            dec = DeviceEventsClient.getInstance();
            dec.OnProfileChanged += Dec_OnProfileChanged;
            dec.OnGameModeStateChanged += Dec_OnGameModeStateChanged;
            dec.OnMappingsChanged += Dec_OnMappingsChanged;
            objUserNavigationHistory = UserNavigationHistory.GetInstance();
            objProfileControllerClient = new ProfileControllerClient();
            objMappingClient = new MappingClient();
            objKeyMappingList = new Mappings();
            objCurrentSelectedProfile = new Profile();
            objMacroClient = new MacroClient();
            
            objLocalMouseModel = new TurboModeModel();
            objLocalKeyboardModel = new TurboModeModel();

            _keyHelper = new KeyHelper();
            _defaultMappingsClient = new DefaultMappingClient();

            effectsClient = new LightingEffectsClient();
            _mappingStateClient = new MappingStateClient();
            _keyLib = new KeyboardKeysClient();

            // The top view is chosen from the current device. It receives the same view model as
            // DataContext, so its bindings and this control's bindings share one state.
            CharlotteCustomizeViewControl = TopViewFactory.GetObject(ApplicationSetting._instance.CurrentDevice);

            // Load the button groups
            LoadButtonGroups();

            (CharlotteCustomizeViewControl as UserControl).DataContext = objCharlotteVM;

            UtilityFunctions.LanguageChange += UtilityFunctions_LanguageChanged;

            // Any exception from hooking PropertyChanged or from locating bottomProductCover in
            // the main window is logged with the device name, and construction continues.
            try
            {
                objCharlotteVM.GetCharlotte.PropertyChanged += GetCharlotte_PropertyChanged;
                Grid bottomProductCover = UtilityFunctions.FindElementByName<Grid>(Application.Current.MainWindow, "bottomProductCover");
                bottomProductCover.Margin = new Thickness(0, 0, 0, 0);
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }

            // DoWork runs on a thread-pool thread. No completion handler is attached, so
            // Worker_DoWork catches and logs its own exceptions.
            BackgroundWorker objBgWorker = new BackgroundWorker();
            objBgWorker.DoWork += Worker_DoWork;
            objBgWorker.RunWorkerAsync();

            customizeTabBusyAnimation.Visibility = Visibility.Visible;
            RzLogger.UIPerformanceTimeLog("Constructor End");
        }

         

        /// <summary>
        /// Constructor to initialise button assignment for macro 
        /// </summary>
        /// <param name="forMacro"></param>
        public MainControl(string forMacro)
        {
            // Macro path: it subscribes to no device or language events and leaves dec unset.
            // MainControl_Unloaded therefore returns on this path before the tab flags are reset.
            lastSelectedButtonModel = null;
            objCharlotteVM = new CharlotteVM(customizeTabBusyAnimation);
            this.DataContext = objCharlotteVM;

            objProfileControllerClient = new ProfileControllerClient();
            objMappingClient = new MappingClient();
            objKeyMappingList = new Mappings();
            objCurrentSelectedProfile = new Profile();
            objMacroClient = new MacroClient();

            objLightPacks = new List<LightingEffects>();
            objLocalMouseModel = new TurboModeModel();
            objLocalKeyboardModel = new TurboModeModel();

            _keyHelper = new KeyHelper();
            _defaultMappingsClient = new DefaultMappingClient();

            effectsClient = new LightingEffectsClient();
            _mappingStateClient = new MappingStateClient();
            _keyLib = new KeyboardKeysClient();

            CharlotteCustomizeViewControl = TopViewFactory.GetObject(ApplicationSetting._instance.CurrentDevice);
            
            //Load the button groups
            LoadButtonGroups();

            // RunWorkerCompleted fires after DoWork ends in any way, including the early return
            // when no profile is selected, because DoWork catches its own exceptions.
            BackgroundWorker objBgWorker = new BackgroundWorker();
            objBgWorker.DoWork += Worker_LoadMacroData;
            objBgWorker.RunWorkerCompleted += Worker_MacroDataLoaded;
            objBgWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Tells listeners that the macro data load has finished. It runs even when no profile was
        /// found.
        /// </summary>
        private void Worker_MacroDataLoaded(object sender, RunWorkerCompletedEventArgs e)
        {
            UtilityFunctions.RaiseMacroDataLoadedEvent();
        }

        /// <summary>
        /// Loads the profiles and makes the selected profile active. It then fetches the current
        /// device's mappings into objKeyMappingList. It stops early, with nothing assigned, when no
        /// profile is selected.
        /// </summary>
        private void Worker_LoadMacroData(object sender, DoWorkEventArgs e)
        {
            try
            {
                LoadProfiles();

                if (objCharlotteVM.GetCharlotte.SelectedProfile == null)
                    return;
                ApplicationSetting._instance.ActiveProfile = objCharlotteVM.GetCharlotte.SelectedProfile.DeviceProfile;

                // Started and not awaited. _defaultMappings is filled later on another thread, so
                // code that runs right after this may still see the earlier value.
                Task.Run(() => { return SetDefaultMappings(); });

                // A blocking call on the worker thread. It replaces the whole mapping list.
                objKeyMappingList = objMappingClient.GetByDeviceHandle(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Handle);
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("exception:" + ex);
            }
        }

        /// <summary>
        /// On a language change it reloads the key status for the current dual-mode setting,
        /// refreshes the translations of the selected action model, and reloads the performance and
        /// lighting-effects panes.
        /// </summary>
        private void UtilityFunctions_LanguageChanged()
        {
            //When Language updated, will update Keyboard status
            LoadKeysStatus(objCharlotteVM.GetCharlotte.SelectedProfile.IsDualMode);
            //update button work translate
            if(GetSetObjIBaseModel != null)
            {
                // Checks the concrete types in this order and updates only the first match. A
                // model of any other type gets no translation update.
                if (GetSetObjIBaseModel is MouseFunctionModel)
                    (GetSetObjIBaseModel as MouseFunctionModel).UpdateTranslations();
                else if (GetSetObjIBaseModel is SensitivityModel)
                    (GetSetObjIBaseModel as SensitivityModel).UpdateTranslations();
                else if (GetSetObjIBaseModel is MacrosConfigrationModel)
                    (GetSetObjIBaseModel as MacrosConfigrationModel).UpdateTranslations();
                else if (GetSetObjIBaseModel is MultimediaModel)
                    (GetSetObjIBaseModel as MultimediaModel).UpdateTranslations();
                else if (GetSetObjIBaseModel is Windows8CharmsModel)
                    (GetSetObjIBaseModel as Windows8CharmsModel).UpdateTranslations();
                else if (GetSetObjIBaseModel is WindowsShortcutsModel)
                    (GetSetObjIBaseModel as WindowsShortcutsModel).UpdateTranslations();
            }

            PerformanceCtl.OnLoad();
            LightingEffects.UtilityFunctions_LanguageChanged();
        }

        /// <summary>
        /// Repeats the parameterless constructor's setup for reuse after an unload. It does not
        /// call InitializeComponent, does not reapply the language dictionary, does not rehook
        /// Loaded and Unloaded, and does not recreate the readonly clients. It re-subscribes the
        /// event handlers that MainControl_Unloaded removed.
        /// </summary>
        public void InitializePlugin()
        {
            RzLogger.UIPerformanceTimeLog("InitializePlugin Start");
            selectedTabIndexInitialized = false;

            isBackForward = -1;
            isMouseUp = false;
            lastSelectedButtonModel = null;

            objLightPacks = new List<LightingEffects>();
            objCharlotteVM = new CharlotteVM(customizeTabBusyAnimation);

            this.DataContext = objCharlotteVM;

            dec = DeviceEventsClient.getInstance();
            dec.OnProfileChanged += Dec_OnProfileChanged;
            dec.OnGameModeStateChanged += Dec_OnGameModeStateChanged;
            dec.OnMappingsChanged += Dec_OnMappingsChanged;
            objUserNavigationHistory = UserNavigationHistory.GetInstance();
            objProfileControllerClient = new ProfileControllerClient();
            objMappingClient = new MappingClient();
            objKeyMappingList = new Mappings();
            objCurrentSelectedProfile = new Profile();
            objMacroClient = new MacroClient();
            objLocalMouseModel = new TurboModeModel();
            objLocalKeyboardModel = new TurboModeModel();

            effectsClient = new LightingEffectsClient();
            _keyLib = new KeyboardKeysClient();

            CharlotteCustomizeViewControl = TopViewFactory.GetObject(ApplicationSetting._instance.CurrentDevice);
            
            // Load the button groups
            LoadButtonGroups();

            (CharlotteCustomizeViewControl as UserControl).DataContext = objCharlotteVM;

            // Delegates compare equal by target and method. The separate new Action(...) passed to
            // -= in MainControl_Unloaded therefore removes this subscription.
            UtilityFunctions.LanguageChange += new Action(UtilityFunctions_LanguageChanged);

            try
            {
                objCharlotteVM.GetCharlotte.PropertyChanged += GetCharlotte_PropertyChanged;
                Grid bottomProductCover = UtilityFunctions.FindElementByName<Grid>(Application.Current.MainWindow, "bottomProductCover");
                bottomProductCover.Margin = new Thickness(0, 0, 0, 0);
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }

            BackgroundWorker objBgWorker = new BackgroundWorker();
            objBgWorker.DoWork += Worker_DoWork;
            objBgWorker.RunWorkerAsync();

            customizeTabBusyAnimation.Visibility = Visibility.Visible;
            RzLogger.UIPerformanceTimeLog("InitializePlugin End");
        }
        /// <summary>
        /// Replaced as a whole by GetByDeviceHandle, on the worker thread in the load methods and
        /// on the UI thread in Dec_OnMappingsChanged.
        /// </summary>
        private Mappings objKeyMappingList;
        private Profile objCurrentSelectedProfile;
        private MacroClient objMacroClient;
        private IKeyboardMouseEvents globalHook;
        /// <summary>
        /// Assigned only by SetDefaultMappings, which runs unawaited in a background task.
        /// </summary>
        private DefaultMappings _defaultMappings;
        /// <summary>
        /// Readonly, so InitializePlugin cannot replace it.
        /// </summary>
        private readonly DefaultMappingClient _defaultMappingsClient;
        private readonly KeyHelper _keyHelper;

        /// <summary>
        /// Load order: profiles, then active profile, then default mappings in the background, then
        /// mappings, then key status and top-view binding, then light packs, then sub-control
        /// bindings, then each sub-control's OnLoad, and finally the busy animation is hidden. An
        /// exception at any step is logged and skips the remaining steps.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                LoadProfiles();
                
                if (objCharlotteVM.GetCharlotte.SelectedProfile == null)
                    return;
                
                // Flags the selected profile's brightness for animation before it becomes the
                // active profile.
                objCharlotteVM.GetCharlotte.SelectedProfile.GetBrightness.IsAnimation = true;
                ApplicationSetting._instance.ActiveProfile = objCharlotteVM.GetCharlotte.SelectedProfile.DeviceProfile;

                Task.Run(() => { return SetDefaultMappings(); });

                objKeyMappingList = objMappingClient.GetByDeviceHandle(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Handle);
                // Dispatcher.Invoke is synchronous. The worker waits until the key status and the
                // top-view binding are done on the UI thread, and only then loads the light packs.
                this.Dispatcher.Invoke(delegate
                {
                    LoadKeysStatus(objCharlotteVM.GetCharlotte.SelectedProfile.IsDualMode);
                    CharlotteCustomizeViewControl.AssignmentBinding();
                });
                
                // Runs on the worker thread, off the UI thread.
                objLightPacks = effectsClient.LoadLightPacsSync();

                // Checks SelectedProfile again because it is read later, on the UI thread. When it
                // is null, every binding here is skipped, but the OnLoad calls below still run.
                this.Dispatcher.Invoke(() =>
                {
                    if (objCharlotteVM.GetCharlotte.SelectedProfile == null)
                        return;

                    GamingModeControl.DataContext = objCharlotteVM.GetCharlotte.SelectedProfile.GetGamingMode;
                    GamingModeControl.GetSetProfile = objCharlotteVM.GetCharlotte.SelectedProfile.DeviceProfile;

                    FunctionKeyControl.DataContext = objCharlotteVM.GetCharlotte.SelectedProfile.GetFunctionKeyMode;
                    FunctionKeyControl.GetSetProfile = objCharlotteVM.GetCharlotte.SelectedProfile.DeviceProfile;

                    BrightnessControl.GetSetProfile = objCharlotteVM.GetCharlotte.SelectedProfile.DeviceProfile;

                    LightingControl.DataContext = objCharlotteVM.GetCharlotte.SelectedProfile.GetLighting;
                    LightingControl.GetSetProfile = objCharlotteVM.GetCharlotte.SelectedProfile.DeviceProfile;
                    LightingEffects.DataContext = objCharlotteVM.GetCharlotte.SelectedProfile.GetLighting;

                    PerformanceCtl.GetSetProfile = objCharlotteVM.GetCharlotte.SelectedProfile.DeviceProfile;
                    ScreenRefreshCtl.GetSetProfile = objCharlotteVM.GetCharlotte.SelectedProfile.DeviceProfile;
                });

                // These run on the background thread, after the synchronous Invoke above has given
                // each control its profile and DataContext.
                GamingModeControl.OnLoad();
                FunctionKeyControl.OnLoad();
                BrightnessControl.OnLoad();
                LightingControl.OnLoad();
                LightingEffects.OnLoad();
                PerformanceCtl.OnLoad();
                ScreenRefreshCtl.OnLoad();

                // The animation is hidden only when the worker reaches this point.
                this.Dispatcher.Invoke(delegate
                {
                    customizeTabBusyAnimation.Visibility = Visibility.Hidden;
                });

            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("Exception:" + ex);
            }
        }

        /// <summary>
        /// Maps the bool to GamingModeEnum On or Off, refreshes the gaming-mode UI and the disabled
        /// keys, then rebinds the top view. Invoke blocks the thread that raised the event until
        /// all of this finishes.
        /// </summary>
        private void Dec_OnGameModeStateChanged(Contract.Common.Device device, bool value)
        {
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {                
                if(value)
                {
                    objCharlotteVM.SelectedProfile.GetGamingMode.GamingModeState = (int)GamingModeEnum.On;
                }
                else
                {
                    objCharlotteVM.SelectedProfile.GetGamingMode.GamingModeState = (int)GamingModeEnum.Off;
                }

                GamingModeControl.UpdateUI();

                UpdateDisabledKeys(false);
                
                // Exceptions from rebinding are caught and dropped, so a failed rebind leaves the
                // previous assignments on screen.
                try
                {
                    CharlotteCustomizeViewControl.AssignmentBinding();
                }
                catch (Exception ex)
                {
                }
                
            }));
        }

        /// <summary>
        /// BeginInvoke queues the refresh without blocking the thread that raised the event. The
        /// refresh fetches the full mapping list for the current device handle again, then reloads
        /// the key status and rebinds. Exceptions are dropped.
        /// </summary>
        private void Dec_OnMappingsChanged(Contract.MappingsLib.Mappings mappings)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    objKeyMappingList = objMappingClient.GetByDeviceHandle(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Handle);
                    LoadKeysStatus(objCharlotteVM.SelectedProfile.IsDualMode);
                    CharlotteCustomizeViewControl.AssignmentBinding();
                }
                catch (Exception ex)
                {
                }
            }));
        }
        
        /// <summary>
        /// Fetches the current device's default mappings asynchronously and stores them in
        /// _defaultMappings.
        /// </summary>
        private async Task SetDefaultMappings()
        {

            _defaultMappings = await _defaultMappingsClient
                .GetByDeviceHandle(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Handle);
        }

        /// <summary>
        /// Resets the page for its next display. It closes the first-load Hypershift popup and
        /// saves that it was seen, removes the first child of MainStack, clears the top view's
        /// highlight brushes, clears the tab selection, closes open button panels, drops the
        /// selected models and removes every event handler.
        /// </summary>
        private void MainControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (popUpIxtelinHypershift.Visibility == Visibility.Visible)
            {
                popUpIxtelinHypershift.Visibility = Visibility.Hidden;
                animationIxtelinHypershift.Visibility = Visibility.Hidden;
                ApplicationSetting.GetApplicationSettingInstance().IsHypershiftFirstLoad = false;
                // Persists the cleared IsHypershiftFirstLoad flag, so the popup is not shown as a
                // first load again.
                UtilityFunctions.UpdateSetting();
            }

            ((StackPanel)this.FindName("MainStack")).Children.RemoveAt(0);

            // Makes every Border in the top view transparent, which removes any highlight left
            // from a selection.
            foreach (Border objBorder in UtilityFunctions.FindVisualChildren<Border>((UIElement)CharlotteCustomizeViewControl))
            {
                objBorder.Background = Brushes.Transparent;
                objBorder.BorderBrush = Brushes.Transparent;
            }

            // Only Path elements named Key_Enter are cleared, not every Path in the top view.
            foreach (System.Windows.Shapes.Path objPath in UtilityFunctions.FindVisualChildren<System.Windows.Shapes.Path>((UIElement)CharlotteCustomizeViewControl).Where(p => p.Name.Equals("Key_Enter")))
            {
                objPath.Fill = Brushes.Transparent;
                objPath.Stroke = Brushes.Transparent;
            }

            // Set before the selection is cleared to -1, meaning no tab. The constructor and
            // InitializePlugin set it back to false.
            selectedTabIndexInitialized = true;
            tbPluginSubMenu.SelectedIndex = -1;

            // The cast throws if DataContext has been replaced by something that is not a
            // CharlotteVM.
            CharlotteVM objVM = (CharlotteVM)this.DataContext;
            if (objVM.GetCharlotte.IsButtonListVisible)
            {
                objVM.GetCharlotte.IsButtonListVisible = false;
                // Each panel is closed only if its flag was set. The flag is cleared before the
                // call, so ShowHideButtonMapping receives the updated visibility states.
                UtilityFunctions.ShowHideButtonMapping(pnlButtonListing, false, objVM.GetCharlotte.IsButtonListVisible, objVM.GetCharlotte.IsButtonActionVisible, rectDummyButtonList, 227);
            }
            if (objVM.GetCharlotte.IsButtonActionVisible)
            {
                objVM.GetCharlotte.IsButtonActionVisible = false;
                UtilityFunctions.ShowHideButtonMapping(pnlButtonAssignments, false, objVM.GetCharlotte.IsButtonListVisible, objVM.GetCharlotte.IsButtonActionVisible, rectDummyButtonList, 227);
            }

            getSetObjIBaseModel = null;
            oldButtonActionBaseModel = null;
            btnDualModeToggle.IsChecked = false;

            // Removes the handler added in the constructor or InitializePlugin, because delegates
            // with the same target and method compare equal.
            UtilityFunctions.LanguageChange -= new Action(UtilityFunctions_LanguageChanged);
            GamingModeControl.UpdateDisableKeys -= GamingModeControl_UpdateDisableKeys;
            FunctionKeyControl.FunctionKeyModeChanged -= FunctionKeyControl_FunctionKeyModeChanged;
            custProfile.ReloadProfiles -= ReloadProfiles;

            // dec is null on the macro constructor path. Returning here also skips the tab flag
            // reset below.
            if (dec == null)
                return;

            dec.OnGameModeStateChanged -= Dec_OnGameModeStateChanged;
            dec.OnProfileChanged -= Dec_OnProfileChanged;
            dec.OnMappingsChanged -= Dec_OnMappingsChanged;

            // Lets each tab load its content again the next time the control is shown.
            bCustomizeTab = false;
            bLightingTab = false;
            bPerformanceTab = false;
        }
    }
}
