/*
 * Shows the connected devices a macro can be assigned to and loads the per-device macro
 * customization view when one is chosen. A DeviceDetectionClient fills DEVICEDATASOURCE and raises
 * plug-in and removal events, and DeviceEventsClient raises power-switch changes. Each event is
 * marshalled to the UI dispatcher, where it edits the type list and flat device list held by a
 * shared TabMenuVM. When that view model raises PropertyChanged, its current plugin becomes a
 * DeviceInfo stored in ApplicationSetting, and the "MacroCustomizeDevice" plugin's UI is placed
 * into the window's "pluginContent" host. Tab selection and mouse-button flags decide when
 * navigation history is recorded and when a selection is put back.
 */
using Contract.MacroLib;
using Ixtelin.Macros.Customize.UI;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Configurator;
using Ixtelin.Welbevia.Configurator.Plugins;
using Ixtelin.Welbevia.Dashboard;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.MacroKeybindControl;
using Ixtelin.Welbevia.ViewModel;
using Ixtelin.Welbevia.ViewModelCommon;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using Contract.PowerSwitchLib;
using System.Xml;
using Ixtelin.Welbevia.CommonResources.Common;
using Contract.Common;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows;
using Welbevia.Macros.Plugins.IMacroPluginLib;
using Ixtelin.Welbevia.CommonResources;
using System.CodeDom.Compiler;
using System.Diagnostics;

namespace Ixtelin.MacroConnectedDevices.UI
{
    /// <summary>
    /// Interaction logic for macroconnectdevice.xaml
    /// </summary>
    public partial class ConnectedDevics : UserControl, CommonNavigationalPropertiesInterface
    {
        public PluginModel PluginModelObject { get; set; }

        /// <summary>
        /// Guards tbPluginSubMenu_SelectionChanged: while true, selection changes are ignored.
        /// Unloaded sets it to true, and only the constructor and InitializePlugin set it back to
        /// false.
        /// </summary>
        bool selectedTabIndexInitialized;

        /// <summary>
        /// Backing field for MacroName. The setter also copies the value onto objMacro.
        /// </summary>
        private string macroName;
        /// <summary>
        /// Backing field for MacroID. The setter also copies the value onto objMacro.Guid.
        /// </summary>
        private Guid macroID;
        /// <summary>
        /// View model bound to ConnectedDevice. Its GetPluginTypeList and GetAllPlugins are rebuilt
        /// by the plug-in and removal handlers, and its PropertyChanged event triggers loading of
        /// the customize plugin.
        /// </summary>
        TabMenuVM objTabMenuVM;
        /// <summary>
        /// Collection passed to the DeviceDetectionClient constructor. A new instance is created on
        /// each constructor or InitializePlugin run, together with a new detection client.
        /// </summary>
        public ThreadSafeObservableCollection<ClientDevice> DEVICEDATASOURCE { get; set; }

        /// <summary>
        /// Source of OnDeviceLoaded and OnDeviceRemoved. The handlers attached to it are detached
        /// again in ConnectedDevics_Unloaded.
        /// </summary>
        private DeviceDetectionClient _deviceDetectionClient;
        /// <summary>
        /// Instance returned by DeviceEventsClient.getInstance, used only for its power-switch
        /// state event.
        /// </summary>
        private DeviceEventsClient _deviceEventsClient;
        private bool isStart;

        bool isFirstRun;
        /// <summary>
        /// Starts at -1 and is passed as the second argument to
        /// UtilityFunctions.TraceAndUpdateUserNavigationHistory when a tab selection is recorded.
        /// </summary>
        int isBackForward;
        /// <summary>
        /// Set after the first handled tab selection. While false, SelectionChanged also restyles
        /// the first tab.
        /// </summary>
        bool isMouseUp;
        /// <summary>
        /// Set on left-button down and cleared on button up over a TabItem. While true, a selection
        /// change is reverted to the history entry instead of being recorded.
        /// </summary>
        bool isMouseDown;
        /// <summary>
        /// Configurator host initialized with this assembly's directory.
        /// ObjTabMenuVM_PropertyChanged looks up the "MacroCustomizeDevice" plugin through it.
        /// </summary>
        private RzConfiguratorHost RzHost;
        /// <summary>
        /// DataContext of KeyBindCtrl. Its SelectedMacro is the same object as objMacro, so the
        /// MacroName and MacroID setters change what that control sees.
        /// </summary>
        Ixtelin.Welbevia.Model.Keybinds objKeyBindDataContext;
        
         DeviceEventsClient dec = null;
        private readonly AccountsClient _accounts;
       public Contract.MacroLib.Macro objMacro;
        /// <summary>
        /// InitializeComponent must run first, because the later steps use the named elements
        /// ConnectedDevice and KeyBindCtrl. The macro is seeded from the name and id held in
        /// ApplicationSetting. Unlike InitializePlugin, this also attaches the Loaded and Unloaded
        /// handlers.
        /// </summary>
        public ConnectedDevics()
        {
            InitializeComponent();
            
            isFirstRun = false;
            isBackForward = -1;
            isMouseUp = false;
            selectedTabIndexInitialized = false; 

            objMacro = new Contract.MacroLib.Macro();

            objKeyBindDataContext = new Ixtelin.Welbevia.Model.Keybinds();
            objKeyBindDataContext.SelectedMacro = objMacro;

            objKeyBindDataContext.SelectedMacro.Name = ApplicationSetting.GetApplicationSettingInstance().MacroName;
            objKeyBindDataContext.SelectedMacro.Guid = ApplicationSetting.GetApplicationSettingInstance().MacroID;

            objKeyBindDataContext.PropertyChanged += ObjKeyBindDataContext_PropertyChanged;
            this.Unloaded += ConnectedDevics_Unloaded;

            macroName = String.Empty;

            // Host for locating plugins; Initialize receives the directory of the executing
            // assembly.
            RzHost = new RzConfiguratorHost();

            var baseDirectoryPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            RzHost.Initialize(baseDirectoryPath);
            isStart = false;
            DEVICEDATASOURCE = new ThreadSafeObservableCollection<ClientDevice>();
            _deviceDetectionClient = new DeviceDetectionClient(DEVICEDATASOURCE);
            _deviceEventsClient = DeviceEventsClient.getInstance();
            _deviceEventsClient.OnEventPowerSwitchStateChanged += Dec_OnEventPowerSwitchStateChanged;

            // The plug-in and removal handlers are attached before Start, so devices the client
            // reports once started reach OnDevicePlugin and OnDevicePlugout.
            _deviceDetectionClient.OnDeviceLoaded += OnDevicePlugin;
            _deviceDetectionClient.OnDeviceRemoved += OnDevicePlugout;
            
            objTabMenuVM = new TabMenuVM();
            _deviceDetectionClient.Start();
            // IsDevicesExist comes from DeviceClient.DeviceCount rather than from
            // DEVICEDATASOURCE. For example, a count of 0 leaves it false and a count of 2 sets it
            // true.
            if (DeviceClient.DeviceCount() > 0)
            {
                objTabMenuVM.IsDevicesExist = true;
            }
            else
            {
                objTabMenuVM.IsDevicesExist = false;
            }
            this.Loaded += ConnectedDevics_Loaded;
            this.ConnectedDevice.DataContext = objTabMenuVM;
            KeyBindCtrl.DataContext = objKeyBindDataContext;
            // This handler runs for every PropertyChanged raised by the view model, not only for a
            // change of the current plugin.
            objTabMenuVM.PropertyChanged += ObjTabMenuVM_PropertyChanged;
            ConnectedDevice.HideForMacroSelectDevice();
        }

        /// <summary>
        /// Repeats the constructor's setup on an existing control, without InitializeComponent and
        /// without the Loaded and Unloaded subscriptions. objMacro, the key-bind context, RzHost,
        /// DEVICEDATASOURCE, the detection client and the view model are replaced by fresh
        /// instances and rebound. Because selectedTabIndexInitialized returns to false, tab
        /// selection handling resumes after an unload.
        /// </summary>
        public void InitializePlugin()
        {
            isFirstRun = false;
            isBackForward = -1;
            isMouseUp = false;
            selectedTabIndexInitialized = false;

            objMacro = new Contract.MacroLib.Macro();

            objKeyBindDataContext = new Ixtelin.Welbevia.Model.Keybinds();
            objKeyBindDataContext.SelectedMacro = objMacro;

            objKeyBindDataContext.SelectedMacro.Name = ApplicationSetting.GetApplicationSettingInstance().MacroName;
            objKeyBindDataContext.SelectedMacro.Guid = ApplicationSetting.GetApplicationSettingInstance().MacroID;

            objKeyBindDataContext.PropertyChanged += ObjKeyBindDataContext_PropertyChanged;

            macroName = String.Empty;

            RzHost = new RzConfiguratorHost();

            var baseDirectoryPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            RzHost.Initialize(baseDirectoryPath);
            isStart = false;
            DEVICEDATASOURCE = new ThreadSafeObservableCollection<ClientDevice>();
            _deviceDetectionClient = new DeviceDetectionClient(DEVICEDATASOURCE);
            _deviceEventsClient = DeviceEventsClient.getInstance();
            _deviceEventsClient.OnEventPowerSwitchStateChanged += Dec_OnEventPowerSwitchStateChanged;

            _deviceDetectionClient.OnDeviceLoaded += OnDevicePlugin;
            _deviceDetectionClient.OnDeviceRemoved += OnDevicePlugout;
            objTabMenuVM = new TabMenuVM();
            _deviceDetectionClient.Start();
            if (DeviceClient.DeviceCount() > 0)
            {
                objTabMenuVM.IsDevicesExist = true;
            }
            else
            {
                objTabMenuVM.IsDevicesExist = false;
            }
            this.ConnectedDevice.DataContext = objTabMenuVM;
            KeyBindCtrl.DataContext = objKeyBindDataContext;
            objTabMenuVM.PropertyChanged += ObjTabMenuVM_PropertyChanged;
            ConnectedDevice.HideForMacroSelectDevice();
        }


        /// <summary>
        /// selectedTabIndexInitialized is set to true before SelectedIndex becomes -1, so that
        /// change is ignored by SelectionChanged and no history entry is written. The handlers are
        /// then removed from the clients currently held in the fields.
        /// </summary>
        private void ConnectedDevics_Unloaded(object sender, RoutedEventArgs e)
        {
            selectedTabIndexInitialized = true;
            tbPluginSubMenu.SelectedIndex = -1;
            _deviceEventsClient.OnEventPowerSwitchStateChanged -= Dec_OnEventPowerSwitchStateChanged;

            _deviceDetectionClient.OnDeviceLoaded -= OnDevicePlugin;
            _deviceDetectionClient.OnDeviceRemoved -= OnDevicePlugout;
        }

        /// <summary>
        /// Dispatcher.Invoke runs the body synchronously on the UI thread, so the raising thread
        /// waits until it finishes. A state of true is handled exactly like a device plug-in. A
        /// state of false reloads the macro module's "MainView" into the window's "pluginContent"
        /// host.
        /// </summary>
        private void Dec_OnEventPowerSwitchStateChanged(Device device, bool state)
        {
            this.Dispatcher.Invoke(new Action(() => 
            {
                //Check powerswitch state of device and plugin device accordingly
                if (state)
                {
                    OnDevicePlugin(device);
                }
                else
                {
                    //Refresh UI View
                    Window win = Window.GetWindow(this);
                    // GetWindow returns null when the control is not hosted in a window; in that
                    // case a power-off changes nothing.
                    if (win != null)
                    {
                        ContentControl pluginContentControl = (ContentControl)win.FindName("pluginContent");
                        RzConfiguratorHost RzsettingHost = new RzConfiguratorHost();
                        var directoryPath = UtilityFunctions.GetBaseDirectoryPath();
                        RzsettingHost.Initialize(directoryPath);

                        // When GetModulePlugin returns null, the existing content stays and only
                        // its margin is adjusted.
                        var plugins = RzsettingHost.GetModulePlugin(Constants.IXTELIN_MACRO_MODULE, "MainView");
                        if (plugins != null)
                        {
                            pluginContentControl.Content = plugins;
                        }
                        // The cast to UserControl requires the host's content to be a UserControl.
                        // Left and Right are kept from the current content; after the later
                        // assignments, Top ends at 45 and Bottom at 30.
                        Thickness margin = new Thickness();
                        margin.Right = ((UserControl)pluginContentControl.Content).Margin.Right;
                        margin.Bottom = ((UserControl)pluginContentControl.Content).Margin.Bottom;
                        margin.Left = ((UserControl)pluginContentControl.Content).Margin.Left;
                        margin.Top = 20;
                        margin.Bottom = 30;
                        margin.Top = 45;
                        ((UserControl)pluginContentControl.Content).Margin = margin;
                    }
                }
            }));

           
        }
        /// <summary>
        /// Hides the main window's "bottomProductCover" grid and shows the "MACROSMAIN" label if it
        /// is collapsed or hidden. Both lookups need the named elements to exist; the label lookup
        /// is null-checked, the grid lookup is not.
        /// </summary>
        void ConnectedDevics_Loaded(object sender, RoutedEventArgs e)
        {
            Window win = Window.GetWindow(this);
            
            var sp1 = UtilityFunctions.FindElementByName<Grid>(Application.Current.MainWindow, "bottomProductCover");
            sp1.Visibility = System.Windows.Visibility.Hidden;

            Label mySC = (Label)win.FindName("MACROSMAIN");

            if (mySC != null)
            {
                if (mySC.Visibility == Visibility.Collapsed || mySC.Visibility == Visibility.Hidden)
                {
                    mySC.Visibility = Visibility.Visible;
                }
            }
        }

        private void ObjKeyBindDataContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Writing this also sets objMacro.Guid, which is the macro seen by KeyBindCtrl.
        /// </summary>
        public Guid MacroID
        {
            get
            {
                return macroID;
            }
            set
            {
                macroID = value;
                objMacro.Guid = value;
            }
        }

        /// <summary>
        /// Writing this also sets objMacro.Name, which is the macro seen by KeyBindCtrl.
        /// </summary>
        public string MacroName
        {
            get
            {
                return macroName;
            }
            set
            {
                this.macroName = value;
                objMacro.Name = value;
            }
        }

        public string SelectedGrid
        {
            set
            {

            }
        }

        /// <summary>
        /// Copies the view model's CurentPlugin into a DeviceInfo and stores it as
        /// ApplicationSetting.MacroSelectedDevice. It then builds the mapping view model and shows
        /// the customize plugin with the chosen macro. Negative numbers are stored as 0, and an
        /// EditionID of 0 or less also becomes 0; for example, a Handle of -1 is stored as 0.
        /// </summary>
        private void ObjTabMenuVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PluginModel objModel = ((TabMenuVM)sender).CurentPlugin;
            DeviceInfo objCurrentDevice = new DeviceInfo();
            objCurrentDevice.Edition_ID = objModel.EditionID > 0 ? objModel.EditionID : 0;
            objCurrentDevice.Name = objModel.Name == "" ? "" : objModel.Name;
            objCurrentDevice.Product_ID = objModel.ProductID < 0 ? 0 : objModel.ProductID;
            objCurrentDevice.Serial_Number = objModel.SerialNumber == "" ? "" : objModel.SerialNumber;
            objCurrentDevice.Type = objModel.TypeValue < 0 ? 0 : objModel.TypeValue;
            objCurrentDevice.Vendor_ID = objModel.VendorID < 0 ? 0 : objModel.VendorID;
            objCurrentDevice.Layout = objModel.Layout < 0 ? 0 : objModel.Layout;
            objCurrentDevice.Handle = objModel.Handle < 0 ? 0 : objModel.Handle;
            ApplicationSetting.GetApplicationSettingInstance().MacroSelectedDevice = objCurrentDevice;
            
            // The view model is keyed by Product_ID and goes to two places:
            // ApplicationSetting.MacroCustomizeViewDataContext and the plugin UI's DataContext.
            var viewModel = new DeviceObjectWithMappings().GetPluginViewModelWithMappings(objCurrentDevice.Product_ID, objCurrentDevice);
            ApplicationSetting.GetApplicationSettingInstance().MacroCustomizeViewDataContext = viewModel;
            
            //Find the current plugin and load it
            PluginBase plugin = null;

            // When no "MacroCustomizeDevice" plugin is found, the method returns after
            // ApplicationSetting has already been updated, so the selected device and view model
            // are still recorded.
            var pPlugin = RzHost.GetPlugin("MacroCustomizeDevice");
            if (pPlugin != null)
            {
                plugin = (PluginBase)pPlugin;
            }
            if (plugin == null)
            {
                return;
            }
            // The UI content must be a MainControl. It receives the device, the view model and the
            // macro identity before it is shown.
            var ucPlugin = plugin.GetUiContent();
            ((MainControl)ucPlugin).currentDevice = objCurrentDevice;
            ApplicationSetting.GetApplicationSettingInstance().MacroSelectedDevice = objCurrentDevice;
            ((MainControl)ucPlugin).DataContext = viewModel;
            // Tag is expected as "name|guid|type", for example "Macro1|<guid>|Normal". A third
            // part other than "Normal" yields MacroType.Sequence. A Tag with fewer than three
            // parts or an invalid guid throws, and the name and id are also written back to
            // ApplicationSetting. Without a Tag, the macro comes from ApplicationSetting.
            if (Tag != null)
            {
                String[] macroInfo = Tag.ToString().Split('|');
                ((MainControl)ucPlugin).objMacro.Name = macroInfo[0];
                ((MainControl)ucPlugin).objMacro.Guid = Guid.Parse(macroInfo[1]);
                ((MainControl)ucPlugin).objMacro.Type = macroInfo[2] == "Normal" ? MacroType.Normal : MacroType.Sequence;

                ApplicationSetting.GetApplicationSettingInstance().MacroName = macroInfo[0];
                ApplicationSetting.GetApplicationSettingInstance().MacroID = Guid.Parse(macroInfo[1]);

            }
            else
            {
                ((MainControl)ucPlugin).objMacro.Name = ApplicationSetting.GetApplicationSettingInstance().MacroName;
                ((MainControl)ucPlugin).objMacro.Guid = ApplicationSetting.GetApplicationSettingInstance().MacroID;
            }

            // The content is placed into the window's "pluginContent" host and reset to its first
            // tab. This requires the content to implement CommonNavigationalPropertiesInterface.
            if (plugin != null)
            {
                Window win = Window.GetWindow(this);
                ContentControl pluginContentControl = (ContentControl)win.FindName("pluginContent");
                UtilityFunctions.FindElementByName<UserControl>(pluginContentControl, "MainPanel");
                pluginContentControl.Content = plugin.GetUiContent();
                ((CommonNavigationalPropertiesInterface)pluginContentControl.Content).SelectedTab = 0;
            }
        }

        public bool IsMouseDown
        {
            get
            {
                return isMouseDown;
            }
            set
            {
                isMouseDown = value;
            }
        }
        public bool IsMouseUp
        {
            get
            {
                return isMouseUp;
            }
            set
            {
                isMouseUp = value;
            }
        }
        public bool IsFirstRun
        {
            get
            {
                return isFirstRun;
            }
            set
            {
                isFirstRun = value;
            }
        }
        public int IsBackForward
        {
            get
            {
                return isBackForward;
            }
            set
            {
                isBackForward = value;
            }
        }

        /// <summary>
        /// Setting the index makes tbPluginSubMenu raise SelectionChanged when the index changes,
        /// so it goes through the same history handling as a click.
        /// </summary>
        public int SelectedTab
        {
            set
            {
                tbPluginSubMenu.SelectedIndex = value;
            }
        }

        /// <summary>
        /// Records the current sub-menu tab in the back/forward history. An index above 0 clears
        /// IsFirstRun. As a result, tab 0 is skipped only while IsFirstRun is still true; for
        /// example, selecting index 2 records an entry with SubMenuItemIndex 2.
        /// </summary>
        private void UpdatePluginHistory()
        {
            try
            {
                if (tbPluginSubMenu.SelectedIndex > 0)
                {
                    IsFirstRun = false;
                }
                if (!IsFirstRun)
                {
                    /* Saving history for Back and Forward*/
                    /* Storing plugin tab details for current item */
                    UserNavigationModel navigationModel = new UserNavigationModel();
                    navigationModel.DeviceName = "MacroConnectedDevices";
                    // MenuItem is the first key in pluginListDictionary whose value equals
                    // PluginPageType.MacroAssignments, or null if there is none.
                    navigationModel.MenuItem = UtilityFunctions.pluginListDictionary.Where(p => p.Value == (int)PluginPageType.MacroAssignments).Select(p => p.Key).FirstOrDefault();
                    // With no selected TabItem, currentItem is null. The resulting exception is
                    // caught below and logged with the current device name and the stack trace.
                    TabItem currentItem = tbPluginSubMenu.SelectedItem as TabItem;
                    navigationModel.SubMenuItem = currentItem.Header.ToString();
                    navigationModel.SubMenuItemIndex = tbPluginSubMenu.SelectedIndex;
                    navigationModel.IsCurrent = true;
                    // IsHistoryUpdate is cleared right before the entry is passed to
                    // TraceAndUpdateUserNavigationHistory together with IsBackForward.
                    UserNavigationHistory.GetInstance().IsHistoryUpdate = false;
                    UtilityFunctions.TraceAndUpdateUserNavigationHistory(navigationModel, IsBackForward);
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Stack Trace: " + Environment.NewLine + ex.StackTrace.ToString());
            }

        }
        /// <summary>
        /// Event called when a device has been pluged in
        /// </summary>
        /// <param name="device">Device that has been pluged in</param>
        private void OnDevicePlugin(Device device)
        {
            try
            {
                this.Dispatcher.InvokeAsync(new Action(() =>
                {
                    int pluginCount = 0;
                    PluginModel plugin = new PluginModel();
                        plugin = new PluginModel();
                    // The display name is an application resource keyed
                    // "<Product_ID>_<Edition_ID>", for example "89_2". FindResource throws when
                    // the key is missing.
                    plugin.Name = (String)Application.Current.FindResource(device.Product_ID.ToString() + "_" + device.Edition_ID.ToString());
                    plugin.PluginCode = "Ixtelin.MambaChroma.UI";
                    plugin.ProductID = device.Product_ID;
                    plugin.EditionID = device.Edition_ID;
                    plugin.Handle = device.Handle;
                    plugin.Layout = device.Layout;
                    plugin.SerialNumber = device.Serial_Number;
                    plugin.VendorID = device.Vendor_ID;
                    plugin.TypeValue = device.Type;
                    plugin.Type = device.Type.ToString();

                    // The device instance is read here for its ParentId, which is checked when the
                    // resource folder is present.
                    DeviceInstance thisInstance = DeviceHelper.GetDeviceInstance(device);
                    uint basePID = device.Product_ID;
                    // Product ID 90 uses the folder and resource assembly of product 89. For
                    // example, PID 90 with edition 2 looks for Ixtelin.Welbevia_89_2.Resources.dll
                    // in Ixtelin.89_2.UI, two levels above the base directory. If that folder does
                    // not exist, the common image is kept and the device is still listed.
                    string resourcesFolder = $"{UtilityFunctions.GetBaseDirectoryPath()}..\\..\\Ixtelin.{(basePID == 90 ? "89" : basePID.ToString())}_{device.Edition_ID}.UI";
                    if (Directory.Exists(resourcesFolder) && Directory.GetFiles(resourcesFolder, $"Ixtelin.Welbevia_" + $"{(basePID == 90 ? "89" : basePID.ToString())}_{device.Edition_ID}.Resources.dll").Any())
                    {
                        plugin.PluginImagePath = $@"pack://application:,,,/Ixtelin.Welbevia_" + $"{(basePID == 90 ? "89" : basePID.ToString())}_{device.Edition_ID}.Resources;component/PluginImages/{(basePID == 90 ? "89" : basePID.ToString())}_{device.Edition_ID}_{device.Layout}.png";
                        // For a device with a nonzero ParentId, the pack URI is also probed with
                        // ResourceImageExist before it is assigned.
                        if(thisInstance.ParentId!=0)
                        {
                            //Get Child Instant Image first
                            String ChildBigImg = $@"pack://application:,,,/Ixtelin.Welbevia_" + $"{(basePID == 90 ? "89" : basePID.ToString())}_{device.Edition_ID}.Resources;component/PluginImages/{(basePID == 90 ? "89" : basePID.ToString())}_{device.Edition_ID}_{device.Layout}.png";
                            var myResm = new Uri(ChildBigImg);
                            if (ResourceImageExist(myResm)) plugin.PluginImagePath = ChildBigImg;
                        }
                    }
                    // plugin is always non-null here, so each call contributes a count of 1.
                    if (plugin != null) pluginCount++;
                    
                    PluginTypeModel objPluginTypeModel = new PluginTypeModel();
                    objPluginTypeModel.Type = device.Type.ToString();
                    objPluginTypeModel.Count = pluginCount;
                    objPluginTypeModel.DeviceCollection = new System.Collections.ObjectModel.ObservableCollection<PluginModel>();
                    // Selector images are used only when product, edition and layout are all
                    // nonzero. For example, PID 90, edition 2, layout 1 gives
                    // "../PluginImages/89_2_1_selector.png"; otherwise the generic mouse and
                    // keyboard images are used.
                    if (device.Product_ID != 0 && device.Edition_ID != 0 && device.Layout != 0)
                    {
                        plugin.ActiveImagePath = "../PluginImages/" + (basePID == 90 ? "89" : basePID.ToString()) + "_" + device.Edition_ID.ToString() + "_" + device.Layout.ToString() + "_selector.png";
                        plugin.InactiveImagePath = "../PluginImages/" + (basePID == 90 ? "89" : basePID.ToString()) + "_" + device.Edition_ID.ToString() + "_" + device.Layout.ToString() + "_selector.png";
                    }
                    else
                    {
                        plugin.ActiveImagePath = "/Images/mouse2.png";
                        plugin.InactiveImagePath = "/Images/keyboard2.png";
                    }
                  
                    // Each plug-in adds its own single-device type entry at position 0, even when
                    // an entry of the same Type already exists.
                    objPluginTypeModel.DeviceCollection.Add(plugin);
                    //IsSelected to be handled accordingly, for now adding the new device at the first place and selecting it
                    objTabMenuVM.GetPluginTypeList.Insert(0, objPluginTypeModel);
                    // The flat list is rebuilt from every type entry. Each entry gets the
                    // "DEVICES" category, and only Mouse, Keyboard, Mousepad and Headset types are
                    // listed. Type is parsed with Convert.ToInt32, so it must hold a numeric
                    // string.
                    objTabMenuVM.GetAllPlugins.Clear();
                    foreach (PluginTypeModel pluginTypeObj in objTabMenuVM.GetPluginTypeList)
                    {
                        foreach (PluginModel plugin1 in pluginTypeObj.DeviceCollection)
                        {
                            plugin1.PluginCategory = "DEVICES";
                            if (Convert.ToInt32(plugin1.Type) == (int)DeviceType.Mouse || Convert.ToInt32(plugin1.Type) == (int)DeviceType.Keyboard || Convert.ToInt32(plugin1.Type) == (int)DeviceType.Mousepad || Convert.ToInt32(plugin1.Type) == (int)DeviceType.Headset)
                            {
                                // Product 89 is listed unchanged. Product 105 gets the fixed image
                                // 105_0_0.png from its own resource assembly. Product 104 is
                                // listed only when its power switch reports State 1 and no 104 is
                                // already listed; its "_WithMouse" image uses the Layout of the
                                // device that triggered this call. Any other product is listed as
                                // is.
                                if (plugin1.ProductID == 89)
                                {
                                    objTabMenuVM.GetAllPlugins.Add(plugin1);
                                }
                                else if (plugin1.ProductID == 105)
                                {
                                    plugin1.PluginImagePath = string.Format(@"pack://application:,,,/Ixtelin.Welbevia_{0}_{1}.Resources;component/PluginImages/105_0_0.png", plugin1.ProductID, plugin1.EditionID);
                                    objTabMenuVM.GetAllPlugins.Add(plugin1);
                                }
                                else if (plugin1.ProductID == 104)
                                {
                                    // A null result or any state other than 1 leaves this 104
                                    // device out of GetAllPlugins; its type entry still stays in
                                    // GetPluginTypeList.
                                    PowerSwitch powerSwitch = new PowerSwitchClient().GetByDeviceHandle(plugin1.Handle);
                                    if (powerSwitch != null && powerSwitch.State == 1)
                                    {
                                        plugin1.PluginImagePath = string.Format(@"pack://application:,,,/Ixtelin.Welbevia_{0}_{1}.Resources;component/PluginImages/{0}_{1}_{2}_WithMouse.png",
                                                                                                                                                                                                           plugin1.ProductID, plugin1.EditionID, device.Layout);
                                        if (objTabMenuVM.GetAllPlugins.Where(p => p.ProductID.Equals(plugin1.ProductID)).Count() == 0)
                                        {
                                            objTabMenuVM.GetAllPlugins.Add(plugin1);
                                        }
                                    }

                                }
                                else
                                {
                                    objTabMenuVM.GetAllPlugins.Add(plugin1);
                                }
                            }
                        }
                    }

                }));
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// Reports whether a pack URI resolves to an image. It returns true when the created bitmap
        /// keeps the given UriSource. Any exception while constructing the bitmap is logged and
        /// reported as false.
        /// </summary>
        public static bool ResourceImageExist(Uri uri)
        {
            try
            {
                BitmapImage bitmap = new BitmapImage(uri);
                return bitmap.UriSource == uri;
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Exception: Resource Image does not exist " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Looks up the Device element whose PID attribute equals the argument in DeviceList.xml
        /// and copies its Type and Name. When no element matches, an empty PluginModel is returned.
        /// Setting XmlResolver to null stops the document from resolving external resources.
        /// </summary>
        private PluginModel GetDeviceDetailDocument(string Product_ID)
        {
            PluginModel PluginModel = new PluginModel();
            try
            {
                /* Loading the document of devices xml file, file contains the information about the device i.e. Type, Product_ID, Product_Name etc */
                XmlDocument deviceListDocument = new XmlDocument();
                deviceListDocument.XmlResolver = null;
                
                String dir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                // The relative path is resolved against the client's base directory, not the
                // process working directory.
                deviceListDocument.Load(System.IO.Path.Combine(UtilityFunctions.GetBaseDirectoryPath(), @"../DataFiles/DeviceList.xml"));
                // Product_ID is inserted into the XPath between single quotes. A matched element
                // must carry both the Type and Name attributes, otherwise the access throws and
                // the exception is rethrown.
                XmlNode deviceNode = deviceListDocument.SelectSingleNode("/PluginDevices/Device[@PID='" + Product_ID + "']");

                if (deviceNode != null)
                {
                    PluginModel.Type = deviceNode.Attributes["Type"].InnerText;
                    PluginModel.Name = deviceNode.Attributes["Name"].InnerText;

                }

                return PluginModel;
            }
            catch (Exception e)
            {
                throw e;
            }

        }
        /// <summary>
        /// Formats the value as uppercase hex with a "0x0" prefix when it has more than two digits,
        /// and "0x00" otherwise. For example, 89 gives "0x0059", 1234 gives "0x04D2" and 65535
        /// gives "0x0FFFF".
        /// </summary>
        public string ConvertIntToHAX(uint Product_ID)
        {
            if (Product_ID.ToString("X").Length > 2)
                return "0x0" + Product_ID.ToString("X");
            else
                return "0x00" + Product_ID.ToString("X");
        }
        /// <summary>
        /// Event called when a device has been removed
        /// </summary>
        /// <param name="device">Device that has been removed</param>
        private void OnDevicePlugout(Device device)
        {
            this.Dispatcher.InvokeAsync(new Action(() =>
            {
               PluginModel pluginModel = new PluginModel();
               PluginTypeModel objModel = new PluginTypeModel();
                //Removing the device from canvas, listbox and plugin type list

                foreach (PluginModel obj in objTabMenuVM.GetAllPlugins)
                {
                    if (obj.ProductID == device.Product_ID)
                    {
                        pluginModel = obj;
                        break;
                    }
                }
                objTabMenuVM.GetAllPlugins.Remove(pluginModel);


                // if the number of different type device count is 0 it  will delete device count not delete device
                if (objTabMenuVM.GetPluginTypeList.Where(p => p.Type == pluginModel.Type).Count() > 0)
                    if (objTabMenuVM.GetPluginTypeList.Where(p => p.Type == pluginModel.Type).Count() == 1)
                {
                    var d = (objTabMenuVM.GetPluginTypeList.Where(p => p.Type == pluginModel.Type));
                    objTabMenuVM.GetPluginTypeList.Remove(d.First());
                
                }
                else if (objTabMenuVM.GetPluginTypeList.Where(p => p.Type == pluginModel.Type).Count() > 1)
                {

                    // The break leaves only the inner loop, so when several entries of that Type
                    // hold the ProductID, the last one found is removed.
                    foreach (PluginTypeModel item in objTabMenuVM.GetPluginTypeList.Where(p => p.Type == pluginModel.Type))
                    {
                        foreach (PluginModel device1 in item.DeviceCollection)
                        {
                            if (device1.ProductID == device.Product_ID)
                            {
                                objModel = item;
                                break;
                            }
                        }
                    }
                    objTabMenuVM.GetPluginTypeList.Remove(objModel);
                }


            }));
        }

        /// <summary>
        /// The e.Source check skips SelectionChanged events that bubble up from nested selectors.
        /// When no mouse press is pending, the selection is recorded in history and isMouseUp is
        /// set. During a press, the index is put back to the SubMenuItemIndex of the history entry
        /// marked IsCurrent, which must exist whenever history is non-empty.
        /// </summary>
        private void tbPluginSubMenu_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
                if (e.Source is TabControl && !selectedTabIndexInitialized)
                {
                        if (!IsMouseDown)
                        {
                        if (!IsMouseUp)
                        {
                            var tabItem = tbPluginSubMenu.Items[0] as TabItem;
                            updateTabStyle(tabItem, false);
                        }
                        UpdatePluginHistory();
                        var tcSender = (TabControl)sender;
                        TabItem selectedTab = (TabItem)tcSender.SelectedItem;
                        updateTabStyle(selectedTab, false);
                        isMouseUp = true;
                        }
                        else
                        {
                            e.Handled = false;
                            if (UserNavigationHistory.GetInstance().UserNavigation.Count > 0)
                            {
                            tbPluginSubMenu.SelectedIndex = UserNavigationHistory.GetInstance().UserNavigation.Where(p => p.IsCurrent.Equals(true)).FirstOrDefault().SubMenuItemIndex;
                            }
                        }
                   
                }
        }

        /// <summary>
        /// Uses the label's text as an element name inside tbPluginSubMenu and, if an element of
        /// that name exists, paints its text opaque white.
        /// </summary>
        private void MACROSMAIN_MouseEnter(object sender, MouseEventArgs e)
        {
            Label myLable = (Label)sender;
            Control myCtl = (Control)tbPluginSubMenu.FindName(myLable.Content.ToString());
            if (myCtl != null)
            {
                myCtl.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
            }
        }

        /// <summary>
        /// Restores the partially transparent white (#4CFFFFFF) unless the label is the selected
        /// tab's header. The selected tab's Header must be a Label.
        /// </summary>
        private void MACROSMAIN_MouseLeave(object sender, MouseEventArgs e)
        {
            TabItem myCurrentTabItemLbl = tbPluginSubMenu.SelectedItem as TabItem;
            Label myCurrTabName = (Label)myCurrentTabItemLbl.Header;
            Label myEnterTabName = (Label)sender;
            if (myEnterTabName.Content.ToString() != myCurrTabName.Content.ToString())
            {
                Control myCtl = (Control)tbPluginSubMenu.FindName(myEnterTabName.Content.ToString());
                if (myCtl != null)
                {
                    myCtl.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#4CFFFFFF"));
                }
            }
        }

        /// <summary>
        /// isMouseDown is cleared before the tab is selected, so the SelectionChanged this triggers
        /// takes the recording branch instead of reverting to history. Clicks outside a TabItem are
        /// left alone.
        /// </summary>
        private void MACROSMAIN_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // handling the selction if unhandled events are occured by drag drop
            if (isMouseDown && sender is TabItem)
            {
                isMouseDown = false;
                isMouseUp = true;
                TabItem myCurent = (TabItem)sender;
                updateTabStyle(myCurent, false);
                ((TabItem)sender).IsSelected = true;
                tbPluginSubMenu.SelectedItem = (TabItem)sender;

            }
        }

        /// <summary>
        /// While this flag stays set, for example during a drag, any tab selection change is put
        /// back to the current history entry until a button-up on a TabItem clears it.
        /// </summary>
        private void MACROSMAIN_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isMouseDown = true;
        }
        /// <summary>
        /// Same handling as MACROSMAIN_MouseLeftButtonUp, attached to the tab items themselves.
        /// </summary>
        private void TabItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // handling the selction if unhandled events are occured by drag drop
            if (isMouseDown && sender is TabItem)
            {
                isMouseDown = false;
                isMouseUp = true;
                TabItem myCurent = (TabItem)sender;
                updateTabStyle(myCurent, false);
                ((TabItem)sender).IsSelected = true;
                tbPluginSubMenu.SelectedItem = (TabItem)sender;

            }
        }
   
        private void updateTabStyle(TabItem ti, bool IsFirstTab )
        {
        }


    }
}
