/*
 * Hosts a device's customize view inside the macro screen so the user can bind the current macro
 * to that device's buttons and save those bindings as mappings. Construction (and
 * InitializePlugin, which repeats the same setup) reads the macro's selected device from
 * application settings, creates the service clients and subscribes to device, detection, theme,
 * language and macro-data events, while Unloaded detaches them and drops the hosted views.
 * TabItem_Loaded picks a device plugin and takes its data context and customize view (objTopView);
 * the MacroDataLoaded event then builds the Keybinds model and starts a background mapping load.
 * Property changes from the keybind model and from the device view keep button focus and mapped
 * state in step. Save writes the macro mappings and cancel or device loss swap the window's plugin
 * host to another view.
 */
using Contract;
using Contract.Common;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Configurator;
using Ixtelin.Welbevia.Configurator.Plugins;
using Ixtelin.Welbevia.CommonResources.Common;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using IMacroPluginLib = Welbevia.Macros.Plugins.IMacroPluginLib;

namespace Ixtelin.Macros.Customize.UI
{
    using Contract.KeymappingsLib;
    using Ixtelin.Welbevia.DynamicTabMenuControl;
    using Ixtelin.Welbevia.MacroKeybindControl;
    using Ixtelin.Welbevia.ProfileControl;
    using Ixtelin.Welbevia.ViewModel;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for MainControl.xaml
    /// </summary>
    public partial class MainControl : UserControl, CommonNavigationalPropertiesInterface
    {
        /// <summary>
        /// While true, tbPluginSubMenu_SelectionChanged ignores every selection change. It is false
        /// after construction and InitializePlugin, and Unloaded sets it to true before resetting
        /// the tab index to -1, so that reset is not recorded in navigation history.
        /// </summary>
        bool selectedTabIndexInitialized;
        bool isFirstRun;
        /// <summary>
        /// Starts at -1 and is handed, through IsBackForward, to
        /// TraceAndUpdateUserNavigationHistory whenever a tab change is recorded.
        /// </summary>
        int isBackForward;
        /// <summary>
        /// Together with isMouseDown this tracks a click on a tab: the button-down handler sets
        /// isMouseDown, and the button-up handlers clear it and set isMouseUp. The selection
        /// handler reads both flags to decide whether to record or revert a change.
        /// </summary>
        bool isMouseUp;
        bool isMouseDown;
        /// <summary>
        /// The UI content returned by the plugin chosen in TabItem_Loaded. It is cast to IMacro for
        /// SetMappings, LoadKeysStatus, UpdateMacroSettings and SaveNewAssignments, so those calls
        /// need TabItem_Loaded to have run first.
        /// </summary>
        UserControl ParentUserControl;
        string deviceName;
        /// <summary>
        /// The device taken from the settings' MacroSelectedDevice. Its Handle drives mapping and
        /// profile lookups, its ShowMainControl and HasKeymappings flags choose the layout, and its
        /// Type picks the view margins.
        /// </summary>
        public DeviceInfo currentDevice;

        /// <summary>
        /// Rebuilt on each MacroDataLoaded event and set as keyBindCtrl's DataContext. Its
        /// PropertyChanged events feed ObjKeyBindDataContext_PropertyChanged.
        /// </summary>
        private Keybinds objKeyBindDataContext;

        /// <summary>
        /// Name and Guid come from application settings in UtilityFunctions_MacroDataLoaded. A
        /// button counts as bound to this macro when its AssignmentValue equals objMacro.Name, both
        /// in the change handlers and in btnMacroSave_Click.
        /// </summary>
        public Contract.MacroLib.Macro objMacro;
        MappingClient objMappingClient;
        /// <summary>
        /// Filled by objMappingClient.Get on a background task in
        /// CustomizeScreenActionOnProfileChanged. btnMacroSave_Click replaces it with a fresh
        /// GetByDeviceHandle result before editing and saving it.
        /// </summary>
        Contract.MappingsLib.Mappings objKeyMappingList;
        /// <summary>
        /// The plugin's customize view. It is null until TabItem_Loaded and is set back to null on
        /// Unloaded, which is why the event handlers that can fire outside that window test it
        /// first.
        /// </summary>
        ICustomizeView objTopView;
        /// <summary>
        /// The profile last applied to the device. GetSophia_PropertyChanged compares it by Name
        /// with the view's selection to decide whether a profile switch must be sent.
        /// </summary>
        Profile objCurrentSelectedProfile;
        List<Profile> objProfileList = new List<Profile>();
        ProfileControllerClient objProfileControllerClient;
        /// <summary>
        /// Refreshed from objTopView.GetSelectedProfile() before use. It is stamped on each new
        /// KeybindItem and on the Keybinds model.
        /// </summary>
        Profile deviceProfie = new Profile();
        DeviceEventsClient dec;
        DeviceDetectionClient _deviceDetectionClient;
        KeymappingClient objKeymappingClient;
        Contract.KeymappingsLib.Keymappings objKeyMappingsList;
        /// <summary>
        /// Handed to DeviceDetectionClient, which keeps it populated with the detected devices.
        /// </summary>
        public ThreadSafeObservableCollection<ClientDevice> DEVICEDATASOURCE { get; set; }

        public MainControl()
        {
            // Runs first because keyBindCtrl and customizeTabBusyAnimation, both defined in XAML,
            // are used further down.
            InitializeComponent();
            this.Unloaded += MainControl_Unloaded;
            isFirstRun = false;
            isBackForward = -1;
            isMouseUp = false;
            selectedTabIndexInitialized = false;
            currentDevice = ApplicationSetting.GetApplicationSettingInstance().MacroSelectedDevice;

            // getting the device from macro SelectedDevice
            ApplicationSetting.GetApplicationSettingInstance().CurrentDevice = currentDevice;
            // Every client and model is new here, so nothing carries over from an earlier
            // instance. UtilityFunctions_MacroDataLoaded later replaces objMacro again with the
            // name and ID from settings.
            objMacro = new Contract.MacroLib.Macro();
            objMappingClient = new MappingClient();
            objKeyMappingsList = new Contract.KeymappingsLib.Keymappings();
            objKeyMappingList = new Contract.MappingsLib.Mappings();
            objCurrentSelectedProfile = new Profile();
            objProfileControllerClient = new ProfileControllerClient();
            objKeymappingClient = new KeymappingClient();

            this.Loaded += MainControl_Loaded;
            // The events client is a shared instance. The handlers attached here stay attached
            // until MainControl_Unloaded removes them.
            dec = DeviceEventsClient.getInstance();
            dec.OnEventPowerSwitchStateChanged += Dec_OnEventPowerSwitchStateChanged;
            dec.OnProfileChanged += Dec_OnProfileChanged;
            // Rows stay locked until a selected button turns out to be unmapped, which the keybind
            // and device property-change handlers decide.
            keyBindCtrl.CanAddRows = false;

            DEVICEDATASOURCE = new ThreadSafeObservableCollection<ClientDevice>();
            // The detection client fills DEVICEDATASOURCE. Its OnDeviceRemoved event sends the
            // window back to the macro main view.
            _deviceDetectionClient = new DeviceDetectionClient(DEVICEDATASOURCE);
            _deviceDetectionClient.OnDeviceRemoved += _deviceDetectionClient_OnDeviceRemoved;
            _deviceDetectionClient.Start();
            // The keybind control reads the device name before the next line blanks Name on the
            // settings' CurrentDevice, so these two lines must stay in this order.
            // UtilityFunctions_MacroDataLoaded later sets the displayed name from a resource.
            keyBindCtrl.SetDeviceName(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name);
            ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name = string.Empty;
            // These are static events on UtilityFunctions, so the control stays referenced by them
            // until MainControl_Unloaded detaches all three.
            UtilityFunctions.ThemeChange += UtilityFunctions_ThemeChange;
            UtilityFunctions.LanguageChange += UtilityFunctions_LanguageChanged;
            UtilityFunctions.MacroDataLoaded += UtilityFunctions_MacroDataLoaded;

            // Stays visible until the background work in CustomizeScreenActionOnProfileChanged
            // hides it.
            customizeTabBusyAnimation.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Does the same setup as the constructor, minus InitializeComponent and the Loaded and
        /// Unloaded subscriptions. It resets the flags, rereads the selected device, creates new
        /// clients and a new detection client, and subscribes the same handlers.
        /// </summary>
        public void InitializePlugin()
        {
            isFirstRun = false;
            isBackForward = -1;
            isMouseUp = false;
            selectedTabIndexInitialized = false;
            currentDevice = ApplicationSetting.GetApplicationSettingInstance().MacroSelectedDevice;

            // getting the device from macro SelectedDevice
            ApplicationSetting.GetApplicationSettingInstance().CurrentDevice = currentDevice;
            objMacro = new Contract.MacroLib.Macro();
            objMappingClient = new MappingClient();
            objKeyMappingsList = new Contract.KeymappingsLib.Keymappings();
            objKeyMappingList = new Contract.MappingsLib.Mappings();
            objCurrentSelectedProfile = new Profile();
            objProfileControllerClient = new ProfileControllerClient();
            objKeymappingClient = new KeymappingClient();

            dec = DeviceEventsClient.getInstance();
            dec.OnEventPowerSwitchStateChanged += Dec_OnEventPowerSwitchStateChanged;
            dec.OnProfileChanged += Dec_OnProfileChanged;
            keyBindCtrl.CanAddRows = false;

            DEVICEDATASOURCE = new ThreadSafeObservableCollection<ClientDevice>();
            _deviceDetectionClient = new DeviceDetectionClient(DEVICEDATASOURCE);
            _deviceDetectionClient.OnDeviceRemoved += _deviceDetectionClient_OnDeviceRemoved;
            _deviceDetectionClient.Start();
            keyBindCtrl.SetDeviceName(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name);
            ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name = string.Empty;
            UtilityFunctions.ThemeChange += UtilityFunctions_ThemeChange;
            UtilityFunctions.LanguageChange += UtilityFunctions_LanguageChanged;
            UtilityFunctions.MacroDataLoaded += UtilityFunctions_MacroDataLoaded;

            customizeTabBusyAnimation.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Raised by the device events client, possibly off the UI thread, so the work is
        /// marshalled through the application dispatcher. It does nothing before TabItem_Loaded or
        /// after Unloaded, when objTopView is null.
        /// </summary>
        private void Dec_OnProfileChanged(Device device, Guid guid)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (objTopView != null)
                {
                    // The view picks the mapping for the given profile guid, and profileControl
                    // then shows the name of whatever profile the view now has selected.
                    objTopView.SetProfileOnProfileChangeMapping(guid, DataContext);
                    /// Set custom profile control field to the current profile
                    profileControl.SetProfile(objTopView.GetSelectedProfile().Name);
                }
            }
            );
        }

        /// <summary>
        /// Acts only when the power switch reports false. In that case it replaces the window's
        /// pluginContent with the macro module's MainView plugin, the same swap used on device
        /// removal and after save.
        /// </summary>
        private void Dec_OnEventPowerSwitchStateChanged(Device device, bool state)
        {
            this.Dispatcher.Invoke(() =>
            {
                if (!state)
                {
                    // GetWindow returns null when the control is no longer in a window, and then
                    // nothing happens.
                    Window window = Window.GetWindow(this);
                    if (window != null)
                    {
                        var pluginContent = (ContentControl)window.FindName("pluginContent");
                        RzConfiguratorHost pluginConfiguratorService = new RzConfiguratorHost();
                        string baseDirectoryPath = UtilityFunctions.GetBaseDirectoryPath();
                        pluginConfiguratorService.Initialize(baseDirectoryPath);
                        var plugin = pluginConfiguratorService.GetModulePlugin(Constants.IXTELIN_MACRO_MODULE, "MainView");
                        // If no plugin is returned, the existing content stays and only its margin
                        // is changed to Top 45 and Bottom 30, keeping Left and Right.
                        if (plugin != null)
                        {
                            pluginContent.Content = (UserControl)plugin;
                        }
                        ((UserControl)pluginContent.Content).Margin = new Thickness() { Right = ((UserControl)pluginContent.Content).Margin.Right, Left = ((UserControl)pluginContent.Content).Margin.Left, Bottom = 30, Top = 45 };
                    }
                }
            }
            );
        }

        /// <summary>
        /// Re-runs the view's assignment binding so button labels refresh under the new theme. It
        /// is skipped when no view is loaded.
        /// </summary>
        private void UtilityFunctions_ThemeChange(SynapseUiTheme obj)
        {
            if (objTopView != null)
                objTopView.AssignmentBinding();
        }

        private void _deviceDetectionClient_OnDeviceRemoved(ClientDevice device)
        {
            try
            {
                // The try covers only queuing the delegate. An exception thrown inside the
                // delegate surfaces on the dispatcher, not in this catch.
                this.Dispatcher.InvokeAsync(() =>
                {
                    Window window = Window.GetWindow(this);
                    if (window != null)
                    {
                        var pluginContent = (ContentControl)window.FindName("pluginContent");
                        // Unlike the power-switch path, this one returns early when the window has
                        // no pluginContent element.
                        if (pluginContent == null)
                        {
                            return;
                        }
                        RzConfiguratorHost pluginConfiguratorService = new RzConfiguratorHost();
                        string baseDirectoryPath = UtilityFunctions.GetBaseDirectoryPath();
                        pluginConfiguratorService.Initialize(baseDirectoryPath);
                        var plugin = pluginConfiguratorService.GetModulePlugin(Constants.IXTELIN_MACRO_MODULE, "MainView");
                        if (plugin != null)
                        {
                            pluginContent.Content = (UserControl)plugin;
                        }
                        ((UserControl)pluginContent.Content).Margin = new Thickness() { Right = ((UserControl)pluginContent.Content).Margin.Right, Left = ((UserControl)pluginContent.Content).Margin.Left, Bottom = 30, Top = 45 };
                    }
                }
                );
            }
            catch (Exception exec)
            {
                RzLogger.WriteLine("Exception in MacroUI _deviceDetectionClient_OnDeviceRemoved: " + exec.ToString());
            }
        }

        private void MainControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Passes a Sequence macro type on to the keybind control. Any other type leaves the
            // control's LocalMacroType as it is.
            if (objMacro.Type == Contract.MacroLib.MacroType.Sequence)
            {
                keyBindCtrl.LocalMacroType = Contract.MacroLib.MacroType.Sequence;
            }

            Window window = Window.GetWindow(this);
            // Loaded fires once the control is in the visual tree, so the window lookup is
            // expected to succeed here.
            Label MACROSMAIN = (Label)window.FindName("MACROSMAIN");

            // The main window must contain an element named bottomProductCover, because the result
            // is used without a null check.
            Grid grid = UtilityFunctions.FindElementByName<Grid>(Application.Current.MainWindow, "bottomProductCover");
            grid.Visibility = Visibility.Collapsed;

            /// To show previously selected tab in the main menu after uninstall and re-load of module
            if (MACROSMAIN != null)
            {
                if (MACROSMAIN.Visibility == Visibility.Collapsed || MACROSMAIN.Visibility == Visibility.Hidden)
                {
                    MACROSMAIN.Visibility = Visibility.Visible;
                }
            }
        }

        private void MainControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Set before the index is reset so the SelectionChanged raised by the reset is
            // ignored.
            selectedTabIndexInitialized = true;
            tbPluginSubMenu.SelectedIndex = -1;
            btnDualModeToggle.IsChecked = false;
            // Detaches the static and shared event handlers attached in the constructor or in
            // InitializePlugin, so they stop reaching this control.
            UtilityFunctions.LanguageChange -= UtilityFunctions_LanguageChanged;
            UtilityFunctions.MacroDataLoaded -= UtilityFunctions_MacroDataLoaded;
            UtilityFunctions.ThemeChange -= UtilityFunctions_ThemeChange;

            if (dec != null)
            {
                dec.OnEventPowerSwitchStateChanged -= Dec_OnEventPowerSwitchStateChanged;
                dec.OnEventPowerSwitchStateChanged -= Dec_OnEventPowerSwitchStateChanged;
                dec.OnProfileChanged -= Dec_OnProfileChanged;
            }

            if (_deviceDetectionClient != null)
            {
                _deviceDetectionClient.OnDeviceRemoved -= _deviceDetectionClient_OnDeviceRemoved;
            }
            // Dropping the view and clearing both content hosts releases the plugin UI from this
            // control. Any handler that runs later finds objTopView null.
            objTopView = null;
            DeviceContent.Content = null;
            DeviceContentNadia.Content = null;
        }

        void ObjKeyBindDataContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts to the Keybinds model by property name. Button groups, dual mode and the
            // selected profile are read for every notification, so objTopView must be set whenever
            // the model raises an event.
            ObservableCollection<ButtonGroup> objButtonGroup = new ObservableCollection<ButtonGroup>();
            bool isDualMode = false;
            objButtonGroup = (ObservableCollection<ButtonGroup>)objTopView.GetSetButtonGroup(DataContext);
            isDualMode = Convert.ToBoolean(btnDualModeToggle.IsChecked);
            deviceProfie = objTopView.GetSelectedProfile();

            if (e.PropertyName == "IsKeySelected")
            {
                ButtonModel clickedButtonModel = new ButtonModel();

                // Find the focused Key
                foreach (ButtonGroup objBg in objButtonGroup)
                {
                    // FirstOrDefault yields null for a group with no focused button, and the loop
                    // stops at the first group that has one. With no groups at all the loop never
                    // runs, so the freshly created ButtonModel stays non-null and the block below
                    // still runs for it.
                    clickedButtonModel = objBg.ButtonList.Where(obj => obj.IsFocused).FirstOrDefault();
                    if (clickedButtonModel != null)
                    {
                        break;
                    }
                }
                //if a Button is selected
                if (clickedButtonModel != null)
                {
                    // The new row uses the button's DefaultValue as its name and records the
                    // device, profile and dual-mode state. The button is then shown as mapped to
                    // this macro, and adding rows is locked again.
                    KeybindItem objKeybindItem = new KeybindItem();
                    objKeybindItem.KeybindName = clickedButtonModel.DefaultValue;
                    objKeybindItem.MacroButton = clickedButtonModel;
                    objKeybindItem.MacroDevice = currentDevice;
                    objKeybindItem.IsDualMode = isDualMode;
                    objKeybindItem.MacroProfile = deviceProfie;
                    objKeyBindDataContext.GetKeybindItems.Add(objKeybindItem);

                    clickedButtonModel.IsMapped = true;
                    clickedButtonModel.AssignmentValue = objMacro.Name;
                    objTopView.AssignmentBinding();
                    keyBindCtrl.CanAddRows = false;
                }
            }
            else if (e.PropertyName == "SelectedKeybind")
            {
                // Focus is cleared everywhere first, so that at most the matched button ends up
                // focused.
                if (objKeyBindDataContext.SelectedKeybind != null)
                {
                    //Remove Focus from all button
                    RemoveFocusStyle();
                    // Find the clicked Button
                    ButtonModel objSelectedButtonModel = new ButtonModel();
                    foreach (ButtonGroup objBg in objButtonGroup)
                    {
                        // Keybind names and button labels differ for the scroll button. For
                        // example, a keybind named "ScrollButton" is matched against a button
                        // whose DefaultValue is "Scroll Click", while any other name is compared
                        // unchanged.
                        string keyName = objKeyBindDataContext.SelectedKeybind.KeybindName == "ScrollButton" ? "Scroll Click" : objKeyBindDataContext.SelectedKeybind.KeybindName;
                        objSelectedButtonModel = objBg.ButtonList.Where(obj => obj.DefaultValue == keyName).FirstOrDefault();
                        if (objSelectedButtonModel != null)
                        {
                            // Adding rows is allowed only when the matched button is not mapped
                            // yet. If no button matches, CanAddRows keeps its previous value.
                            if (objSelectedButtonModel.IsMapped == false)
                            {
                                keyBindCtrl.CanAddRows = true;
                            }
                            else
                            {
                                keyBindCtrl.CanAddRows = false;
                            }
                            objSelectedButtonModel.IsFocused = true;
                            break;
                        }
                    }
                    objTopView.AssignmentBinding();
                }
            }
            else if (e.PropertyName == "RemovedKeybind")
            {
                RemoveFocusStyle();
                ButtonModel objSelectedButtonModel = new ButtonModel();
                foreach (ButtonGroup objBg in objButtonGroup)
                {
                    // Uses the same "ScrollButton" to "Scroll Click" translation to find the
                    // removed keybind's button. That button is then reset to its default label,
                    // marked unmapped and non-macro, and left focused.
                    objSelectedButtonModel = objBg.ButtonList.Where(obj => obj.DefaultValue == (objKeyBindDataContext.RemovedKeybind.KeybindName == "ScrollButton" ? "Scroll Click" : objKeyBindDataContext.RemovedKeybind.KeybindName)).FirstOrDefault();
                    if (objSelectedButtonModel != null)
                    {
                        objSelectedButtonModel.IsFocused = true;
                        objSelectedButtonModel.IsMapped = false;
                        objSelectedButtonModel.AssignmentValue = objSelectedButtonModel.DefaultValue;
                        objSelectedButtonModel.IsMacro = false;
                        keyBindCtrl.CanAddRows = true;
                        break;
                    }
                }

                objTopView.AssignmentBinding();
            }
            else if (e.PropertyName == "SaveCalled")
            {
                // For a macro "Macro1" with playback Id 0, Option "Play Once" and RepeatCount 2,
                // the settings string sent is "Macro1|0|Play Once|2". A false SaveCalled value is
                // ignored.
                if (((Ixtelin.Welbevia.Model.Keybinds)sender).SaveCalled)
                {
                    ((IMacro)ParentUserControl).UpdateMacroSettings(string.Format("{0}|{1}|{2}|{3}", ((Ixtelin.Welbevia.Model.Keybinds)sender).SelectedMacro.Name, ((Ixtelin.Welbevia.Model.Keybinds)sender).MacroModel.SelectedPlybackOption.Id, ((Ixtelin.Welbevia.Model.Keybinds)sender).MacroModel.SelectedPlybackOption.Option, ((Ixtelin.Welbevia.Model.Keybinds)sender).MacroModel.RepeatCount));

                    // Queued, so it runs after this handler and the rest of the PropertyChanged
                    // notification return. It saves the assignments, then swaps the window's
                    // plugin host to the macro MainView.
                    this.Dispatcher.InvokeAsync(() =>
                    {
                        ((IMacro)ParentUserControl).SaveNewAssignments();
                        Window window = Window.GetWindow(this);
                        var tabMenuMod = window.FindName("MainTabMenu") as Ixtelin.Welbevia.DynamicTabMenuControl.TabMenu;
                        var tabMenuVM = tabMenuMod.DataContext as TabMenuVM;
                        var pluginContent = (ContentControl)window.FindName("pluginContent");
                        RzConfiguratorHost pluginConfiguratorService = new RzConfiguratorHost();
                        string baseDirectoryPath = UtilityFunctions.GetBaseDirectoryPath();
                        pluginConfiguratorService.Initialize(baseDirectoryPath);

                        var plugin = pluginConfiguratorService.GetModulePlugin(Constants.IXTELIN_MACRO_MODULE, "MainView");
                        if (plugin != null)
                        {
                            pluginContent.Content = (UserControl)plugin;
                        }

                        ((UserControl)pluginContent.Content).Margin = new Thickness() { Right = ((UserControl)pluginContent.Content).Margin.Right, Left = ((UserControl)pluginContent.Content).Margin.Left, Bottom = 30, Top = 45 };
                    });
                }
            }
        }

        /// <summary>
        /// These properties expose the mouse and navigation flags for the navigational interface.
        /// They share their backing fields with the tab click handlers.
        /// </summary>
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

        public bool IsFirstRun
        {
            get { return this.isFirstRun; }
            set { this.isFirstRun = value; }
        }

        /// <summary>
        /// Starts at -1. It is passed unchanged to TraceAndUpdateUserNavigationHistory in
        /// UpdatePluginHistory.
        /// </summary>
        public int IsBackForward
        {
            get { return isBackForward; }
            set { isBackForward = value; }
        }

        /// <summary>
        /// Write-only. Setting it changes the sub-menu selection, which raises
        /// tbPluginSubMenu_SelectionChanged.
        /// </summary>
        public int SelectedTab
        {
            set { this.tbPluginSubMenu.SelectedIndex = value; }
        }

        public PluginModel PluginModelObject
        {
            get;
            set;
        }

        /// <summary>
        /// Write-only, and the assigned value is discarded.
        /// </summary>
        public string SelectedGrid
        {
            set { }
        }

        private void UpdatePluginHistory()
        {
            try
            {
                try
                {
                    // Any tab after the first clears IsFirstRun. On tab 0, history is recorded
                    // only if IsFirstRun was already false.
                    if (this.tbPluginSubMenu.SelectedIndex > 0)
                    {
                        this.IsFirstRun = false;
                    }
                    if (!this.IsFirstRun)
                    {
                        UserNavigationModel objNavigationModel = new UserNavigationModel();
                        objNavigationModel.DeviceName = "MacroCustomizeDevice";

                        // The menu item is the first dictionary key whose value is 11. If there is
                        // none, FirstOrDefault gives null.
                        objNavigationModel.MenuItem = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 11).Select(p => p.Key).FirstOrDefault();

                        // With no selected tab (index -1), selectedtabItem is null and reading
                        // Header throws. The catch below then logs the device name and stack
                        // trace.
                        TabItem selectedtabItem = this.tbPluginSubMenu.SelectedItem as TabItem;
                        objNavigationModel.SubMenuItem = selectedtabItem.Header.ToString();
                        objNavigationModel.SubMenuItemIndex = this.tbPluginSubMenu.SelectedIndex;
                        objNavigationModel.IsCurrent = true;
                        UserNavigationHistory.GetInstance().IsHistoryUpdate = false;
                        UtilityFunctions.TraceAndUpdateUserNavigationHistory(objNavigationModel, this.IsBackForward);
                    }
                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs(
                                "Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine +
                                "Stack Trace: " + Environment.NewLine + ex.StackTrace.ToString());
                }
            }
            catch (Exception ex1)
            {
                RzLogger.WriteLogs(
                                "Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine +
                                "Stack Trace: " + Environment.NewLine + ex1.StackTrace.ToString());
            }
        }

        private void tbPluginSubMenu_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from nested selectors such as combo boxes in tab
            // content. The Source check keeps only the TabControl's own changes, and the flag
            // suppresses them during unload.
            if (e.Source is TabControl && !selectedTabIndexInitialized)
            {
                // With no button press pending, the change comes from code, the keyboard or a
                // completed click. It is recorded in history and isMouseUp is set.
                if (IsMouseDown == false)
                {
                    if (IsMouseUp == false)
                    {
                        TabItem ti = this.tbPluginSubMenu.Items[0] as TabItem;
                        updateTabStyle(ti, false);
                    }
                    UpdatePluginHistory();
                    TabItem newSelectedTab = (TabItem)(((TabControl)sender).SelectedItem);
                    updateTabStyle(newSelectedTab, false);
                    isMouseUp = true;
                }
                else
                {
                    e.Handled = false;
                    // While the button is still down, the selection is put back to the history
                    // entry marked IsCurrent. That entry must exist when the list is non-empty.
                    // Setting the same index again raises no further change, so the handler does
                    // not loop.
                    if (UserNavigationHistory.GetInstance().UserNavigation.Count > 0)
                    {
                        this.tbPluginSubMenu.SelectedIndex = UserNavigationHistory.GetInstance().UserNavigation.Where(p => p.IsCurrent.Equals(true)).FirstOrDefault().SubMenuItemIndex;
                    }
                }
            }
        }

        private void MACROSMAIN_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void MACROSMAIN_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void MACROSMAIN_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clears isMouseDown before selecting the tab, so the SelectionChanged this raises
            // takes the record-history branch rather than the revert branch.
            if (isMouseDown && sender is TabItem)
            {
                isMouseDown = false;
                isMouseUp = true;
                TabItem tabitem = sender as TabItem;
                updateTabStyle(tabitem, false);
                ((TabItem)sender).IsSelected = true;
                this.tbPluginSubMenu.SelectedItem = (TabItem)sender;
            }
        }

        private void MACROSMAIN_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A selection change that arrives while this flag is set is reverted by
            // tbPluginSubMenu_SelectionChanged. The matching button-up handler then applies the
            // selection.
            isMouseDown = true;
        }

        private void TabItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Same click completion as MACROSMAIN_MouseLeftButtonUp: the flag is cleared before
            // the tab is selected, so the change gets recorded.
            if (isMouseDown && sender is TabItem)
            {
                isMouseDown = false;
                isMouseUp = true;
                TabItem tabitem = sender as TabItem;
                updateTabStyle(tabitem, false);
                ((TabItem)sender).IsSelected = true;
                this.tbPluginSubMenu.SelectedItem = (TabItem)sender;
            }
        }

        private void updateTabStyle(TabItem ti, bool IsFirstTab)
        {
        }

        private void TabItem_Loaded(object sender, RoutedEventArgs e)
        {
            PluginBase pluginService = null;
            // The host is initialised from the base directory before any plugin lookup, as in
            // every other place this file builds one.
            RzConfiguratorHost pluginConfiguratorService = new RzConfiguratorHost();
            string baseDirectoryPath = UtilityFunctions.GetBaseDirectoryPath();
            pluginConfiguratorService.Initialize(baseDirectoryPath);

            //Check for Keyboard Keymapping functionality
            if (DeviceHelper.GetDeviceInstance(currentDevice).HasKeymappings)
            {
                keymapCtrl.Visibility = Visibility.Visible;
            }
            else
            {
                keymapCtrl.Visibility = Visibility.Collapsed;
            }

            // Devices with ShowMainControl get the NadiaMacro plugin, whose whole UI is hosted in
            // DeviceContentNadia with parts of it hidden. All other devices get the RegularMacro
            // plugin's customize view in DeviceContent.
            if (DeviceHelper.GetDeviceInstance(currentDevice).ShowMainControl)
            {
                pluginService = (PluginBase)pluginConfiguratorService.GetPluginForMacro("", MacroPluginDeviceType.NadiaMacro);
                ParentUserControl = pluginService.GetUiContent();
                var controlMacroData = ParentUserControl.DataContext;
                // This control takes the plugin UI's DataContext, so every later DataContext
                // passed to objTopView and profileControl is that same object.
                this.DataContext = controlMacroData;
                grdTextture.Visibility = Visibility.Collapsed;
                DeviceContent.Visibility = Visibility.Collapsed;

                // These item are not required for NADIA!
                Stackmain.Visibility = Visibility.Collapsed;
                RightPanel.Visibility = Visibility.Collapsed;

                DeviceContentNadia.Visibility = Visibility.Visible;

                DeviceContentNadia.Content = pluginService.GetUiContent();
                // The negative top margin of -100 pulls the hosted plugin UI up by 100 units.
                DeviceContentNadia.Margin = new Thickness(0, -100, 0, 0);
                Canvas hamBurger = (Canvas)pluginService.GetUiContent().FindName("HamburgerMenu");
                if (hamBurger != null)
                {
                    hamBurger.Visibility = Visibility.Collapsed;
                }
                // HamburgerMenu, ScrllMain and onBoardProfilesIconBorder are null-checked. The
                // "canvas" and "custProfile" lookups below are cast and used directly, so the
                // plugin UI must contain both names.
                var scroller = (ScrollViewer)pluginService.GetUiContent().FindName("ScrllMain");
                if (scroller != null)
                {
                    scroller.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                    scroller.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                }
                ((Canvas)pluginService.GetUiContent().FindName("canvas")).Visibility = Visibility.Collapsed;
                ((ProfileDetails)pluginService.GetUiContent().FindName("custProfile")).IsForMacro = true;

                Border customProfile = (Border)pluginService.GetUiContent().FindName("onBoardProfilesIconBorder");
                if (customProfile != null)
                    customProfile.Visibility = Visibility.Collapsed;

                // The view is the Content of the plugin's PluginViewContent element and must
                // implement ICustomizeView, or this cast throws.
                objTopView = (ICustomizeView)((ContentControl)pluginService.GetUiContent().FindName("PluginViewContent")).Content;
                objTopView.SetDataContext(controlMacroData);
                objTopView.SetIsFromMacro(true, controlMacroData);
                objTopView.SetMacroName(objMacro.Name);

                // To reset in needed.
                profileControl.DataContext = null;
                // Setting null first makes the reassignment a real change even when the same
                // object was already set, so bindings re-evaluate.
                profileControl.DataContext = controlMacroData;
            }
            else
            {
                PluginBase pluginService1 = null;
                pluginService1 = (PluginBase)pluginConfiguratorService.GetPluginForMacro("", MacroPluginDeviceType.RegularMacro);
                ParentUserControl = pluginService1.GetUiContent();
                // Here the view comes straight from the plugin, and the UserControl it returns is
                // what gets hosted in DeviceContent.
                objTopView = pluginService1.GetCustomizeView();
                UserControl uc = objTopView.GetUserContrl();
                var controlMacroData = ParentUserControl.DataContext;
                this.DataContext = controlMacroData;
                objTopView.SetDataContext(controlMacroData);
                objTopView.SetIsFromMacro(true, controlMacroData);
                objTopView.SetMacroName(objMacro.Name);

                DeviceContentNadia.Visibility = Visibility.Collapsed;
                grdTextture.Visibility = Visibility.Visible;
                Stackmain.Visibility = Visibility.Visible;
                RightPanel.Visibility = Visibility.Visible;
                DeviceContent.Visibility = Visibility.Visible;

                // Margins depend on the device Type: 1 gives (-100,0,0,0), 11 gives (-100,30,0,0),
                // and any other type gives (40,30,0,0).
                if (currentDevice.Type == 1)
                {
                    DeviceContent.Margin = new Thickness(-100, 0, 0, 0);
                }
                else if (currentDevice.Type == 11)
                {
                    DeviceContent.Margin = new Thickness(-100, 30, 0, 0);
                }
                else
                {
                    DeviceContent.Margin = new Thickness(40, 30, 0, 0);
                }
                DeviceContent.Content = uc;

                // To reset in needed.
                profileControl.DataContext = null;
                profileControl.DataContext = controlMacroData;
            }
        }

        private void UtilityFunctions_MacroDataLoaded()
        {
            // The keymap control shares profileControl's data context only when it is visible,
            // which TabItem_Loaded decides from the device.
            if (keymapCtrl.Visibility == Visibility.Visible)
            {
                keymapCtrl.DataContext = profileControl.DataContext;
            }

            // objTopView must already be set, so this event is expected after TabItem_Loaded.
            deviceProfie = objTopView.GetSelectedProfile();
            profileControl.SetProfile(deviceProfie.Name);
            objKeyBindDataContext = new Keybinds();
            objMacro = new Contract.MacroLib.Macro();
            objMacro.Name = ApplicationSetting.GetApplicationSettingInstance().MacroName;
            objMacro.Guid = ApplicationSetting.GetApplicationSettingInstance().MacroID;
            // The display name comes from an application resource keyed
            // "{Product_ID}_{Edition_ID}". For example, Product_ID 12 and Edition_ID 0 look up
            // "12_0". FindResource throws when the key is missing.
            keyBindCtrl.SetDeviceName((string)Application.Current.FindResource(string.Format("{0}_{1}", currentDevice.Product_ID, currentDevice.Edition_ID)));
            objKeyBindDataContext.SelectedMacro = objMacro;
            objKeyBindDataContext.CurrentDevice = currentDevice;

            objKeyBindDataContext.SelectedProfile = deviceProfie;

            // A new Keybinds object replaces the previous one as the control's data context, and
            // then its change handler is attached.
            keyBindCtrl.DataContext = objKeyBindDataContext;
            objKeyBindDataContext.PropertyChanged += ObjKeyBindDataContext_PropertyChanged;
            ((ObservableObjectModel)objTopView.GetDeviceObject()).PropertyChanged += GetSophia_PropertyChanged;
            // False means the first load of this device and profile, which affects whether
            // SetMappings is called.
            CustomizeScreenActionOnProfileChanged(false);
        }

        private bool ObjSophiaTopViewControl_CheckDirtyChanges()
        {
            // Always reports no unsaved changes.
            return false;
        }

        private void LoadProfiles()
        {
            // Runs unless basic mode is on. The view's profile list is rebuilt from the profile
            // controller for the current device handle.
            if (ApplicationSetting.GetApplicationSettingInstance().IsBasicMode != true)
            {
                objTopView.ClearProfileList();
                objProfileList = objProfileControllerClient.GetProfilesByDeviceHandle(currentDevice.Handle);
                Profile selectedProfileInfo = objProfileControllerClient.GetActiveProfileByDeviceHandle(currentDevice.Handle);

                foreach (Profile p in objProfileList)
                {
                    objTopView.AddProfileInProfileList(p, DataContext);
                    // The entry whose ProfileId equals the active profile becomes selected and is
                    // remembered as objCurrentSelectedProfile. If none matches, nothing is
                    // selected. The active profile must be non-null whenever any profile is
                    // returned.
                    if (p.ProfileId == selectedProfileInfo.ProfileId)
                    {
                        objTopView.SetSelectedProfile(p, DataContext);
                        objCurrentSelectedProfile = p;
                        /// Set custom profile control field to the current profile
                        profileControl.SetProfile(p.Name);
                    }
                }
            }
        }

        void UtilityFunctions_LanguageChanged()
        {
            ((IMacro)ParentUserControl).LoadKeysStatus(btnDualModeToggle.IsChecked.Value);
            if (objTopView != null)
                objTopView.AssignmentBinding();
        }

        private void CustomizeScreenActionOnProfileChanged(bool fromProfileChange)
        {
            // Existing keybind rows are dropped and the mapping request is aimed at the current
            // device and the view's selected profile, all on the UI thread before the task starts.
            objKeyBindDataContext.GetKeybindItems.Clear();
            objKeyMappingList.Device = currentDevice;
            objKeyMappingList.Profile = objTopView.GetSelectedProfile();

            Task.Factory.StartNew(() =>
            {
                // Runs on a thread-pool task. Get may replace objKeyMappingList through the ref
                // parameter.
                objMappingClient.Get(ref objKeyMappingList);
                ApplicationSetting.GetApplicationSettingInstance().CurrentDevice = currentDevice;
                // SetMappings is skipped only for Product_ID 555 on a first load. For example, 555
                // with fromProfileChange false skips it, while 555 after a profile switch, or any
                // other product, calls it on the UI thread.
                if (currentDevice.Product_ID != 555 || fromProfileChange)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        ((IMacro)ParentUserControl).SetMappings(objKeyMappingList);
                    });
                }
                bool dualModeIsChecked = false;
                // WPF controls belong to the UI thread, so the toggle state is read through the
                // dispatcher. LoadKeysStatus itself is then called on the task's thread.
                this.Dispatcher.Invoke(() =>
                {
                    dualModeIsChecked = btnDualModeToggle.IsChecked.Value;
                });

                if (dualModeIsChecked == true)
                {
                    ((IMacro)ParentUserControl).LoadKeysStatus(true);
                }
                else
                {
                    ((IMacro)ParentUserControl).LoadKeysStatus(false);
                }
                // Rebinding and hiding the busy indicator happen last on the UI thread. If
                // anything above throws, the exception stays inside the task and the indicator
                // stays visible.
                this.Dispatcher.Invoke(() =>
                {
                    if (objTopView != null)
                        objTopView.AssignmentBinding();
                    customizeTabBusyAnimation.Visibility = Visibility.Hidden;
                });
            });
        }

        /// <summary>
        /// This occurs when some action is performed on Macro UI (ex. new Assignment assigned)
        /// </summary>
        /// <param name="sender">Customize Doesnt remember whether some action has been performed on custom UI (sender as objTopView)</param>
        /// <param name="e"></param>
        void GetSophia_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any exception in this handler is caught and discarded, so a failure can leave button
            // states partly updated with nothing logged. The handler acts only while the view
            // reports it is in macro mode.
            try
            {
                if (objTopView != null && objTopView.GetIsFromMacro(DataContext) == true)
                {
                    if (e.PropertyName == "SelectedProfile")
                    {
                        // With no profile selected, the main window's profile combo box is shown
                        // and focused, its edit text box is hidden, and the profile list is
                        // reloaded, which normally selects the active profile.
                        if (objTopView.GetSelectedProfile() == null)
                        {
                            Application app = Application.Current;
                            var combo = UtilityFunctions.FindElementByName<ComboBox>(app.MainWindow, "cmbProfile");
                            combo.Visibility = Visibility.Visible;

                            var txtBx = UtilityFunctions.FindElementByName<TextBox>(app.MainWindow, "txtEditProfile");
                            txtBx.Visibility = Visibility.Collapsed;

                            combo.Focus();
                            this.LoadProfiles();
                        }

                        // Profiles are compared by Name, so two profiles with the same name count
                        // as unchanged. The device, keybind model and settings are updated before
                        // the controller call.
                        if (objTopView.GetSelectedProfile() != null                                                                          //might be null on initialize
                            && objCurrentSelectedProfile.Name != objTopView.GetSelectedProfile().Name)
                        {
                            Profile profile = new Profile();
                            profile = objTopView.GetSelectedProfile();
                            profile.Device = UtilityFunctions.ConvertDevice(currentDevice);

                            objKeyBindDataContext.SelectedProfile = profile;
                            ApplicationSetting._instance.ActiveProfile = objTopView.GetSelectedProfile();
                            // Only when the controller accepts the profile is it remembered and
                            // the mappings reloaded, with fromProfileChange true.
                            if (objProfileControllerClient.Set(profile))
                            {
                                objCurrentSelectedProfile = profile;
                                CustomizeScreenActionOnProfileChanged(true);
                            }
                        }
                    }
                    else if (e.PropertyName == "ButtonActionName")
                    {
                        ((Keybinds)keyBindCtrl.DataContext).SelectedKeybind = null;
                        string name = objTopView.GetButtonActionName(DataContext);
                        // An empty name or "dummy" clears the selection and locks row adding. Any
                        // other name is looked up among the view's buttons by ButtonKey.
                        if (name != "" && name != "dummy")
                        {
                            keyBindCtrl.SetPlayBackEnabelDisable = true;

                            foreach (ButtonGroup objButtonGroup in (ObservableCollection<ButtonGroup>)objTopView.GetSetButtonGroup(DataContext))
                            {
                                foreach (ButtonModel objButtonModel in objButtonGroup.ButtonList)
                                {
                                    if (objButtonModel.ButtonKey == name)
                                    {
                                        ((Keybinds)keyBindCtrl.DataContext).SelectedKey = objButtonModel;
                                        objButtonModel.IsFocused = true;
                                        //if button is not mapped do the following
                                        if (objButtonModel.AssignmentValue != objMacro.Name && objButtonModel.IsMapped == false)
                                        {
                                            keyBindCtrl.CanAddRows = true;
                                            ((Keybinds)keyBindCtrl.DataContext).SaveEnabled = true;
                                            objButtonModel.IsMapped = true;
                                            objButtonModel.AssignmentValue = objMacro.Name;
                                            objButtonModel.IsMacroUnComittedBinding = true;
                                        }
                                        // Catches a button whose assignment is the uppercase
                                        // "Function_MACRO" resource text but holds another macro,
                                        // and rebinds it. The resource must exist, or ToString on
                                        // null throws.
                                        if (objButtonModel.Assignment == Application.Current.TryFindResource("Function_MACRO").ToString().ToUpper() &&
                                            objButtonModel.AssignmentValue != objMacro.Name && objButtonModel.IsMapped != false)
                                        {
                                            keyBindCtrl.CanAddRows = true;
                                            ((Keybinds)keyBindCtrl.DataContext).SaveEnabled = true;
                                            objButtonModel.IsMapped = true;
                                            objButtonModel.DefaultValue = objButtonModel.DefaultValue;
                                            objButtonModel.AssignmentValue = objMacro.Name;
                                            objButtonModel.IsMacroUnComittedBinding = true;
                                        }
                                        else if (objButtonModel.AssignmentValue != objMacro.Name && objButtonModel.IsMapped != false)
                                        {
                                            keyBindCtrl.CanAddRows = true;
                                            ((Keybinds)keyBindCtrl.DataContext).SaveEnabled = true;
                                            objButtonModel.IsMapped = true;
                                            objButtonModel.AssignmentValue = objMacro.Name;
                                            objButtonModel.IsMacroUnComittedBinding = true;
                                        }
                                        else
                                        {
                                            //if button is mapped to macro => fetch the PlayBackOption and reset the repeat menu
                                            if (objButtonModel.ButtonAssignmentModel != null)
                                            {
                                                if (objButtonModel.ButtonAssignmentModel.GetType() == typeof(MacrosConfigrationModel))
                                                {
                                                    keyBindCtrl.SetPlayBackOption(((MacrosConfigrationModel)objButtonModel.ButtonAssignmentModel).SelectedPlybackOption, ((MacrosConfigrationModel)objButtonModel.ButtonAssignmentModel).RepeatCount);
                                                }
                                                else
                                                {
                                                    keyBindCtrl.SetPlayBackOption(new PlaybackOption() { Option = "Play Once", Id = 0 }, 2);
                                                }
                                            }
                                            else
                                            {
                                                keyBindCtrl.SetPlayBackOption(new PlaybackOption() { Option = "Play Once", Id = 0 }, 2);
                                            }

                                            foreach (KeybindItem objKeyBindItem in ((Keybinds)keyBindCtrl.DataContext).GetKeybindItems)
                                            {
                                                // Spaces are removed before comparing, and
                                                // "ScrollButton" becomes "ScrollClick". For example,
                                                // a row named "Scroll Button" matches the action
                                                // name "ScrollClick".
                                                string keyBindName = objKeyBindItem.KeybindName.Replace(" ", "") == "ScrollButton" ? "ScrollClick" : objKeyBindItem.KeybindName.Replace(" ", "");
                                                if (keyBindName == name)
                                                {
                                                    ((Keybinds)keyBindCtrl.DataContext).SelectedKeybind = objKeyBindItem;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Buttons not chosen lose any uncommitted macro binding
                                        // and fall back to their default value. If they have a
                                        // non-default assignment model, the label is rebuilt from
                                        // that model.
                                        if (objButtonModel.IsMacroUnComittedBinding == true)
                                        {
                                            objButtonModel.IsMapped = false;
                                            objButtonModel.AssignmentValue = objButtonModel.DefaultValue;
                                            if (objButtonModel.ButtonAssignmentModel != null)
                                            {
                                                // The exact runtime type is compared, so a subclass
                                                // of any listed model matches none of these branches
                                                // and keeps the default value while still marked
                                                // mapped.
                                                if (objButtonModel.ButtonAssignmentModel.GetType() != typeof(DefaultModel))
                                                {
                                                    objButtonModel.IsMapped = true;
                                                    if (objButtonModel.ButtonAssignmentModel.GetType() == typeof(MultimediaModel))
                                                    {
                                                        objButtonModel.AssignmentValue = ((MultimediaModel)objButtonModel.ButtonAssignmentModel).SelectedFunction.Function;
                                                    }
                                                    else if (objButtonModel.ButtonAssignmentModel.GetType() == typeof(SensitivityModel))
                                                    {
                                                        objButtonModel.AssignmentValue = ((SensitivityModel)objButtonModel.ButtonAssignmentModel).SelectedType.Type;
                                                    }
                                                    else if (objButtonModel.ButtonAssignmentModel.GetType() == typeof(MacroModel))
                                                    {
                                                        objButtonModel.AssignmentValue = ((MacroModel)objButtonModel.ButtonAssignmentModel).Name;
                                                    }
                                                    else if (objButtonModel.ButtonAssignmentModel.GetType() == typeof(KeyboardFunctionModel))
                                                    {
                                                        objButtonModel.AssignmentValue = ((KeyboardFunctionModel)objButtonModel.ButtonAssignmentModel).RebindKeyTo;
                                                    }
                                                    else if (objButtonModel.ButtonAssignmentModel.GetType() == typeof(TextFunctionModel))
                                                    {
                                                        objButtonModel.AssignmentValue = ((TextFunctionModel)objButtonModel.ButtonAssignmentModel).TextValue;
                                                    }
                                                    else if (objButtonModel.ButtonAssignmentModel.GetType() == typeof(SwitchProfileModel))
                                                    {
                                                        objButtonModel.AssignmentValue = ((SwitchProfileModel)objButtonModel.ButtonAssignmentModel).SelectedProfile.Name;
                                                    }
                                                    else if (objButtonModel.ButtonAssignmentModel.GetType() == typeof(SwitchLightingModel))
                                                    {
                                                        objButtonModel.AssignmentValue = ((SwitchLightingModel)objButtonModel.ButtonAssignmentModel).SelectedLightpac.Name;
                                                    }
                                                    else if (objButtonModel.ButtonAssignmentModel.GetType() == typeof(Windows8Charms))
                                                    {
                                                        objButtonModel.AssignmentValue = ((Windows8Charms)objButtonModel.ButtonAssignmentModel).Name;
                                                    }
                                                    else if (objButtonModel.ButtonAssignmentModel.GetType() == typeof(WindowsShortcutsModel))
                                                    {
                                                        objButtonModel.AssignmentValue = ((WindowsShortcutsModel)objButtonModel.ButtonAssignmentModel).SelectedShortcut.Shourtcut;
                                                    }
                                                    else if (objButtonModel.ButtonAssignmentModel.GetType() == typeof(LaunchProgramsModel))
                                                    {
                                                        if (((LaunchProgramsModel)objButtonModel.ButtonAssignmentModel).SelectedWebsite == true)
                                                        {
                                                            objButtonModel.AssignmentValue = ((LaunchProgramsModel)objButtonModel.ButtonAssignmentModel).SiteAddress;
                                                        }
                                                        else
                                                        {
                                                            objButtonModel.AssignmentValue = ((LaunchProgramsModel)objButtonModel.ButtonAssignmentModel).FileName;
                                                        }
                                                    }
                                                    else if (objButtonModel.ButtonAssignmentModel.GetType() == typeof(HypershiftModel))
                                                    {
                                                        objButtonModel.AssignmentValue = Application.Current.TryFindResource("Function_IXTELIN_HYPERSHIFT").ToString().ToUpper();
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                //left click right click
                                                if (objButtonModel.Assignment == "MOUSE FUNCTION")
                                                {
                                                    objButtonModel.AssignmentValue = objButtonModel.DefaultValue;
                                                    objButtonModel.IsMapped = true;
                                                }
                                            }
                                        }
                                        objButtonModel.IsFocused = false;
                                    }
                                }
                            }
                            objTopView.AssignmentBinding();
                        }
                        else
                        {
                            keyBindCtrl.CanAddRows = false;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void btnDualModeToggle_Checked(object sender, RoutedEventArgs e)
        {
            // Reads IsChecked, so the same handler serves both states. The view, the IMacro key
            // status and the bindings are all updated to match.
            if (btnDualModeToggle.IsChecked == true)
            {
                objTopView.SetIsDual(true, DataContext);
            }
            else
            {
                objTopView.SetIsDual(false, DataContext);
            }


            if (btnDualModeToggle.IsChecked == true)
            {
                ((IMacro)ParentUserControl).LoadKeysStatus(true);
            }
            else
            {
                ((IMacro)ParentUserControl).LoadKeysStatus(false);
            }

            objTopView.AssignmentBinding();
        }

        private void CustomiseScroller_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer scrollViewer = (ScrollViewer)sender;
            // Turns the wheel into horizontal scrolling. For example, a Delta of 120 moves the
            // horizontal offset 120 units toward the start.
            scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - e.Delta);
        }

        private void RemoveFocusStyle()
        {
            ObservableCollection<ButtonGroup> objButtonGroup = new ObservableCollection<ButtonGroup>();
            objButtonGroup = (ObservableCollection<ButtonGroup>)objTopView.GetSetButtonGroup(DataContext);
            foreach (ButtonGroup objButtonGroups in objButtonGroup)
            {
                // ToList makes a copy so List.ForEach can be used. It clears IsFocused on every
                // button of every group.
                objButtonGroups.ButtonList.ToList().ForEach(c =>
               {
                   c.IsFocused = false;
               });
            }
        }

        private void btnMacroCancel_Click(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            var tabMenuMod = window.FindName("MainTabMenu") as Ixtelin.Welbevia.DynamicTabMenuControl.TabMenu;
            var tabMenuVM = tabMenuMod.DataContext as TabMenuVM;
            var pluginContent = (ContentControl)window.FindName("pluginContent");
            PluginBase pluginService = null;
            RzConfiguratorHost pluginConfiguratorService = new RzConfiguratorHost();
            string baseDirectoryPath = UtilityFunctions.GetBaseDirectoryPath();
            pluginConfiguratorService.Initialize(baseDirectoryPath);
            // Cancel saves nothing. It shows the MacroConnectedDevices plugin, which must be found
            // because pluginService is used without a check.
            IRzConfiguratorPlugin connectedDevicesPlugin = pluginConfiguratorService.GetPlugin("MacroConnectedDevices");
            if (connectedDevicesPlugin != null)
            {
                pluginService = (PluginBase)connectedDevicesPlugin;
            }
            // The tag passes the macro on as "name|guid", for example "Macro1|" followed by the
            // macro's Guid.
            pluginService.GetUiContent().Tag = objMacro.Name + "|" + objMacro.Guid;
            pluginContent.Content = pluginService.GetUiContent();
        }

        private async void btnMacroSave_Click(object sender, RoutedEventArgs e)
        {
            // Mappings are reread from the device handle so the save edits the stored state, not
            // the list loaded in the background.
            objKeyMappingList = objMappingClient.GetByDeviceHandle(currentDevice.Handle);
            var objButtonGroups = new ObservableCollection<ButtonGroup>();
            objButtonGroups = (ObservableCollection<ButtonGroup>)objTopView.GetSetButtonGroup(DataContext);
            bool isDualModeEnabled = Convert.ToBoolean(btnDualModeToggle.IsChecked);

            foreach (var objButtonGroup in objButtonGroups)
            {
                foreach (var obj in objButtonGroup.ButtonList)
                {
                    string ButtonKey = "";
                    // UI key names, with spaces removed, are translated to hardware key names only
                    // for scroll left/right and custom 1 to 9. For any other button, ButtonKey
                    // stays empty.
                    if (obj.ButtonKey.Replace(" ", "").Equals(ButtonKeyType.SCROLLLEFT.GetStringValue()))
                        ButtonKey = HardwareKeyType.SCROLLLEFT.GetStringValue();
                    else if (obj.ButtonKey.Replace(" ", "").Equals(ButtonKeyType.SCROLLRIGHT.GetStringValue()))
                        ButtonKey = HardwareKeyType.SCROLLRIGHT.GetStringValue();
                    else if (obj.ButtonKey.Replace(" ", "").Equals(ButtonKeyType.CUSTOM1.GetStringValue()))
                        ButtonKey = HardwareKeyType.CUSTOM1.GetStringValue();
                    else if (obj.ButtonKey.Replace(" ", "").Equals(ButtonKeyType.CUSTOM2.GetStringValue()))
                        ButtonKey = HardwareKeyType.CUSTOM2.GetStringValue();
                    else if (obj.ButtonKey.Replace(" ", "").Equals(ButtonKeyType.CUSTOM3.GetStringValue()))
                        ButtonKey = HardwareKeyType.CUSTOM3.GetStringValue();
                    else if (obj.ButtonKey.Replace(" ", "").Equals(ButtonKeyType.CUSTOM4.GetStringValue()))
                        ButtonKey = HardwareKeyType.CUSTOM4.GetStringValue();
                    else if (obj.ButtonKey.Replace(" ", "").Equals(ButtonKeyType.CUSTOM5.GetStringValue()))
                        ButtonKey = HardwareKeyType.CUSTOM5.GetStringValue();
                    else if (obj.ButtonKey.Replace(" ", "").Equals(ButtonKeyType.CUSTOM6.GetStringValue()))
                        ButtonKey = HardwareKeyType.CUSTOM6.GetStringValue();
                    else if (obj.ButtonKey.Replace(" ", "").Equals(ButtonKeyType.CUSTOM7.GetStringValue()))
                        ButtonKey = HardwareKeyType.CUSTOM7.GetStringValue();
                    else if (obj.ButtonKey.Replace(" ", "").Equals(ButtonKeyType.CUSTOM8.GetStringValue()))
                        ButtonKey = HardwareKeyType.CUSTOM8.GetStringValue();
                    else if (obj.ButtonKey.Replace(" ", "").Equals(ButtonKeyType.CUSTOM9.GetStringValue()))
                        ButtonKey = HardwareKeyType.CUSTOM9.GetStringValue();

                    if (obj.AssignmentValue == objMacro.Name)
                    {
                        // A macro-bound button matches mappings whose MouseInput or DKMInput text
                        // equals the hardware key. With an empty key, only mappings whose input
                        // text is empty match.
                        var objMapping = objKeyMappingList.MappingList.Where(p => p.MouseInput.ToString().Equals(ButtonKey) ||
                                    p.DKMInput.ToString().Equals(ButtonKey));
                        //if Key in dual mode - filter only hyperShift
                        if (isDualModeEnabled == true)
                        {
                            // In dual mode the match is narrowed to HyperShift mappings when at
                            // least one exists. Otherwise all matches stay.
                            if (objMapping.Where(p => p.IsHyperShift).Count() > 0)
                            {
                                objMapping = objMapping.Where(p => p.IsHyperShift);
                            }
                        }
                        if (objMapping.Count() > 0)
                        {
                            // objMapping is a deferred query, so each FirstOrDefault re-runs the
                            // filter. It yields the same element each time because these
                            // assignments leave the inputs untouched, and only while IsHyperShift
                            // is set does the narrowed filter depend on a field written here.
                            objMapping.FirstOrDefault().IsDefault = false;
                            objMapping.FirstOrDefault().MappingGroup = Contract.MappingsLib.MappingGroup.Macro;
                            objMapping.FirstOrDefault().MacroGroup = new Contract.MappingsLib.MacroGroup();
                            objMapping.FirstOrDefault().MacroGroup.Id = objMacro.Guid;
                            objMapping.FirstOrDefault().MacroGroup.MacroPlaybackOption = Contract.MappingsLib.MacroPlaybackOption.Once;
                            if (isDualModeEnabled == true)
                            {
                                objMapping.FirstOrDefault().IsHyperShift = true;
                            }
                        }
                    }
                    else
                    {
                        var objDefaultMacroStore = new DefaultMappingClient();
                        // This is awaited once for every button not bound to this macro, and the
                        // continuation resumes on the UI thread.
                        var DefaultMappingList = await objDefaultMacroStore.GetByDeviceHandle(currentDevice.Handle);
                        // Buttons without a translated hardware key are skipped. Otherwise a
                        // matching mapping must exist, because FirstOrDefault's result is used
                        // directly.
                        if (ButtonKey != string.Empty)
                        {
                            objKeyMappingList.MappingList.Where(p => p.MouseInput.ToString().Equals(ButtonKey) ||
                                       p.DKMInput.ToString().Equals(ButtonKey)).FirstOrDefault().IsDefault = true;
                        }
                    }
                }
            }
            // All changes are written back in one call, after every button has been processed.
            objMappingClient.Set(objKeyMappingList);

            Window window = Window.GetWindow(this);
            var tabMenuMod = window.FindName("MainTabMenu") as Ixtelin.Welbevia.DynamicTabMenuControl.TabMenu;
            var tabMenuVM = tabMenuMod.DataContext as TabMenuVM;

            var pluginContent = (ContentControl)window.FindName("pluginContent");
            RzConfiguratorHost pluginConfiguratorService = new RzConfiguratorHost();
            string baseDirectoryPath = UtilityFunctions.GetBaseDirectoryPath();
            pluginConfiguratorService.Initialize(baseDirectoryPath);

            // After saving, the host returns to the macro MainView. If no plugin is found, only
            // the existing content's margin is changed.
            var plugin = pluginConfiguratorService.GetModulePlugin(Constants.IXTELIN_MACRO_MODULE, "MainView");
            if (plugin != null)
            {
                pluginContent.Content = (UserControl)plugin;
            }

            ((UserControl)pluginContent.Content).Margin = new Thickness() { Right = ((UserControl)pluginContent.Content).Margin.Right, Left = ((UserControl)pluginContent.Content).Margin.Left, Bottom = 30, Top = 45 };
        }
    }
}
