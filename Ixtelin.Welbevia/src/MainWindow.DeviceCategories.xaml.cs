/*
 * Chooses which plugin view fills pluginContent and keeps the left tab menu and back/forward
 * buttons in step with it. SynapsePlugin decides whether the SYNAPSE view only needs a new tab or
 * must be reloaded, and LoadSynapsePlugin does the reload through RzHost, records the current
 * device and marks the SYNAPSE menu entry as selected. AddDeviceCategory adds a new menu category
 * for a connected device, and AddSubDevice appends a device to the categories that already have
 * its type; both place the device by the type from GetNewDeviceTypeValue. The methods share
 * objTabMenuVM (its CurentPlugin and GetPluginTypeList), pluginContent, objPlugin and the
 * isLoadSynapseFromSettings flag. Many methods catch exceptions and log them through RzLogger
 * instead of passing them on.
 */
using Contract.Common;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Configurator;
using Ixtelin.Welbevia.Configurator.Plugins;
using Ixtelin.Welbevia.DynamicTabMenuControl;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Ixtelin.Welbevia
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Method to load synapse plugin into synapse
        /// </summary>
        private void SynapsePlugin(int SelectedTab = 0, Boolean IsFirstRun = false)
        {
            try
            {
                // With no current plugin, the SYNAPSE model is made current first and then loaded
                // with the requested tab.
                if (objTabMenuVM.CurentPlugin != null)
                {
                    // When SYNAPSE is already current, the existing view is reused where possible
                    // and is reloaded only when it is absent or no tab was asked for.
                    if (objTabMenuVM.CurentPlugin.UIType.Equals("SYNAPSE"))
                    {
                        if(pluginContent.Content != null)
                        {
                            // When the settings window occupies pluginContent, neither branch
                            // below runs, so only the product selector is hidden.
                            if (!pluginContent.Content.GetType().Name.Equals("SettingsWindow"))
                            {
                                // A positive tab only switches the tab on the view already shown.
                                // Zero or less reloads the view at tab 0.
                                if (SelectedTab > 0)
                                {
                                    ((CommonNavigationalPropertiesInterface)pluginContent.Content).SelectedTab = SelectedTab;
                                    ((CommonNavigationalPropertiesInterface)pluginContent.Content).IsFirstRun = IsFirstRun;
                                }
                                else
                                {
                                    // The requested tab is dropped here: for example,
                                    // SynapsePlugin(0, true) reloads at tab 0 and passes
                                    // IsFirstRun through unchanged.
                                    LoadSynapsePlugin(0, IsFirstRun, -1);
                                }
                            }
                        }
                        else
                        {
                            // There is no content to reuse, so the view is built from scratch at
                            // tab 0, whatever tab was requested.
                            LoadSynapsePlugin(0, IsFirstRun, -1);
                        }    
                    }
                    else
                    {
                        // Another plugin is current, so the switch to SYNAPSE keeps the requested
                        // tab.
                        LoadSynapsePlugin(SelectedTab, IsFirstRun, -1);
                    }
                }
                else
                {
                    // The flag is true only while CurentPlugin is assigned, so code that reads it
                    // during that assignment can tell this change comes from here.
                    isLoadSynapseFromSettings = true;
                    objTabMenuVM.CurentPlugin = GetSynapsePlugin();
                    isLoadSynapseFromSettings = false;
                    LoadSynapsePlugin(SelectedTab, IsFirstRun, -1);
                }
                // Runs after every branch, including the settings-window case that loads nothing.
                MainTabMenu.HideProductSelector();
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Method to load synapse plugin into synapse
        /// </summary>
        private void LoadSynapsePlugin(int SelectedTab, Boolean IsFirstRun, int IsBackForward)
        {
            // Before RzHost is asked for the plugin, the current device and CurentPlugin are
            // switched to the SYNAPSE model. UpdateCurrentPulgin leaves isLoadSynapseFromSettings
            // set to true.
            bottomProductCover.Visibility = Visibility.Collapsed;
            UpdateCurrentPulgin(GetSynapsePlugin());
            RzLogger.FunctionExecutionTimeLog(" SYNAPSE Load Request");
            apppath = UtilityFunctions.GetBaseDirectoryPath();
            // The host is initialized from the base directory on every load, before the SYNAPSE
            // plugin is looked up by its type string.
            RzHost.Initialize(apppath);
            IRzConfiguratorPlugin synapsePlugin = RzHost.GetPlugin("SYNAPSE");
            if (synapsePlugin != null)
            {
                ((PluginBase)synapsePlugin).GetSetPluginModel = GetSynapsePlugin(); 
                // The plugin receives its model before its UI content is taken, and that content
                // replaces whatever pluginContent showed before.
                pluginContent.Content = synapsePlugin.GetUiContent();
                RzLogger.FunctionExecutionTimeLog(" SYNAPSE Loaded");
            }
            objPlugin = null;
            synapsePlugin.GetUiContent().DataContext = objTabMenuVM;
            // Clears the selection on every menu entry so that only the SYNAPSE entry ends up
            // highlighted.
            foreach (PluginTypeModel oTypeList in objTabMenuVM.GetPluginTypeList)
            {
                oTypeList.IsSelected = false;
            }
            // Only the first entry of type "SYNAPSE" is selected. The three navigation properties
            // set after this need the new content to implement
            // CommonNavigationalPropertiesInterface; otherwise the cast throws. SynapsePlugin
            // always passes -1 for IsBackForward.
            System.Collections.Generic.IEnumerable<PluginTypeModel> selectedProfile = objTabMenuVM.GetPluginTypeList.Where(p => p.Type.Equals("SYNAPSE"));
            if (selectedProfile.FirstOrDefault() != null)
            {
                selectedProfile.FirstOrDefault().IsSelected = true;
            }
            ((CommonNavigationalPropertiesInterface)pluginContent.Content).IsBackForward = IsBackForward;
            ((CommonNavigationalPropertiesInterface)pluginContent.Content).SelectedTab = SelectedTab;
            ((CommonNavigationalPropertiesInterface)pluginContent.Content).IsFirstRun = IsFirstRun;
            MainTabMenu.HideProductSelector();
            // The plugin list is refreshed last, after the current plugin, content and selection
            // are all in place.
            UpdatePluginList();
        }

        /// <summary>
        /// Load Reference Assembly
        /// </summary>
        private void LoadReferencedAssembly(Assembly assembly)
        {
            // Walks the dependency graph depth-first and loads each referenced assembly that the
            // current AppDomain does not yet hold.
            foreach (AssemblyName name in assembly.GetReferencedAssemblies())
            {
                // Matches on the full name, so another version of an already loaded assembly still
                // counts as missing. A loaded assembly becomes part of the domain, which stops the
                // recursion from revisiting it when references loop.
                if (!AppDomain.CurrentDomain.GetAssemblies().Any(a => a.FullName == name.FullName))
                {
                    // There is no catch here. If Assembly.Load cannot resolve a reference, its
                    // exception goes straight to the caller.
                    LoadReferencedAssembly(Assembly.Load(name));
                }
            }
        }

        /// <summary>
        /// Method to get UI element by ID
        /// </summary>
        public T FindElementByName<T>(FrameworkElement element, string sChildName) where T : FrameworkElement
        {
            T childElement = null;
            try
            {
                // Searches depth-first in tree order. The element passed in is never tested
                // itself, only its descendants.
                int nCountOfChild = VisualTreeHelper.GetChildrenCount(element);
                for (var i = 0; i < nCountOfChild; i++)
                {
                    var child = VisualTreeHelper.GetChild(element, i) as FrameworkElement;
                    if (child != null)
                    {
                        // A child is tested before its own subtree is searched, and the name match
                        // is exact and case-sensitive. Children that are not FrameworkElements are
                        // skipped together with everything beneath them.
                        if (child is T && child.Name.Equals(sChildName))
                        {
                            childElement = (T)child;
                            break;
                        }
                        // The first match in any subtree ends the loop. When nothing matches, the
                        // method returns null.
                        childElement = FindElementByName<T>(child, sChildName);
                        if (childElement != null)
                            break;
                    }
                }
                return childElement;
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Exception: " + Environment.NewLine + ex.ToString());
                return childElement;
            }
        }

        /// <summary>
        /// Method to Add device Categorywise
        /// </summary>
        private void AddDeviceCategory(Device device)
        {
            try
            {
                int count = 0;

                // Create PluginModel
                PluginModel item = new PluginModel();
                // Builds the menu item for a device that gets a category of its own. Identity
                // fields are copied from the device, and PluginCode is fixed rather than taken
                // from the device.
                item.PluginCode = "Ixtelin.MambaChroma.UI";
                item.ProductID = device.Product_ID;
                item.Name = device.Name;
                item.EditionID = device.Edition_ID;
                item.Handle = device.Handle;
                item.Layout = device.Layout;
                item.SerialNumber = device.Serial_Number;
                item.VendorID = device.Vendor_ID;
                item.TypeValue = device.Type;

                // Default image from the common resource assembly, built as
                // {Product_ID}_{Edition_ID}_{Layout}.png. For example, product 12, edition 3 and
                // layout 1 give PluginImages/12_3_1.png.
                item.PluginImagePath = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/PluginImages/" + device.Product_ID.ToString() + "_" + device.Edition_ID.ToString() + "_" + device.Layout.ToString() + ".png";

                // A non-empty application resource keyed "{Product_ID}_{Edition_ID}" (for example
                // "12_3") replaces the device's own name.
                if (Application.Current.TryFindResource(device.Product_ID + "_" + device.Edition_ID) != null && Application.Current.TryFindResource(device.Product_ID + "_" + device.Edition_ID).ToString() != "")
                {
                    item.Name = Application.Current.TryFindResource(device.Product_ID + "_" + device.Edition_ID).ToString();
                }
                // The parent ID chooses which resource assembly supplies the image. It stays the
                // device's own product ID unless DeviceHelper reports a nonzero parent.
                uint parentID = device.Product_ID;

                DeviceInstance deviceInstance = DeviceHelper.GetDeviceInstance(device);
                if (deviceInstance.ParentId != 0)
                {
                    parentID = deviceInstance.ParentId;
                }
                // The image is taken from a per-product resource assembly only when its DLL exists
                // on disk two folders above the base directory. A child device uses its parent's
                // ID, so it shares the parent's assembly. If that folder is missing, the common
                // image is kept and the device is still added.
                string resourcesFolder = UtilityFunctions.GetBaseDirectoryPath() + "..\\..\\Ixtelin." + parentID + "_" + device.Edition_ID + ".UI";
                if (Directory.Exists(resourcesFolder) && Directory.GetFiles(resourcesFolder, "Ixtelin.Welbevia_" + parentID + "_" + device.Edition_ID + ".Resources.dll").Any())
                {
                    item.PluginImagePath = "pack://application:,,,/Ixtelin.Welbevia_" + parentID + "_" + device.Edition_ID + ".Resources;component/PluginImages/" + parentID.ToString() + "_" + device.Edition_ID.ToString() + "_" + device.Layout.ToString() + ".png";
                    // A child device first gets its parent's image. Its own image from the
                    // parent's assembly replaces it only when that pack URI can actually be
                    // loaded.
                    if (deviceInstance.ParentId != 0)
                    {
                        string pluginChildDir = "pack://application:,,,/Ixtelin.Welbevia_" + parentID + "_" + device.Edition_ID + ".Resources;component/PluginImages/" + device.Product_ID.ToString() + "_" + device.Edition_ID.ToString() + "_" + device.Layout.ToString() + ".png";
                        if (ResourceImageExist(new Uri(pluginChildDir)))
                        {
                            item.PluginImagePath = pluginChildDir;
                        }
                    }
                }
                item.IsDeviceLoaded = false;
                // Type is the first dictionary key whose value equals the raw device type. UIType,
                // below, uses the remapped type instead. Either one is null when no key matches.
                item.Type = Common.UtilityFunctions.pluginListDictionary.Where(p => p.Value == device.Type).Select(p => p.Key).FirstOrDefault();
                uint newDeviceType = GetNewDeviceTypeValue(device);                
                item.UIType = Common.UtilityFunctions.pluginListDictionary.Where(p => p.Value == newDeviceType).Select(p => p.Key).FirstOrDefault();
                if (item != null)
                {
                    count++;
                }
                // Each call creates a new category holding just this device, keyed by the remapped
                // type. Devices that share a type are added to an existing category by
                // AddSubDevice instead.
                PluginTypeModel Category = new PluginTypeModel();
                Category.TypeValue = newDeviceType;
                Category.Type = Common.UtilityFunctions.pluginListDictionary.Where(p => p.Value == newDeviceType).Select(p => p.Key).FirstOrDefault();
                // The tab label for the category is its localized text, or the type string itself
                // for types that AssigningTypeCode does not know.
                Category.Typecode = AssigningTypeCode(Category.Type);
                Category.Count = count;
                Category.DeviceCollection = new ObservableCollection<PluginModel>();
                // The new category's tab index is one above the highest existing index. On an
                // empty list Max throws, and the catch below logs it without adding the category.
                Category.ControlTabIndex = objTabMenuVM.GetPluginTypeList.Max(p => p.ControlTabIndex) + 1;
                // Device-specific selector images are used only when product, edition and layout
                // are all nonzero. Otherwise generic mouse and keyboard images are used.
                if (device.Product_ID != 0 && device.Edition_ID != 0 && device.Layout != 0)
                {
                    item.ActiveImagePath = "../PluginImages/" + device.Product_ID.ToString() + "_" + device.Edition_ID.ToString() + "_" + device.Layout + "_selector.png";
                    item.InactiveImagePath = "../PluginImages/" + device.Product_ID.ToString() + "_" + device.Edition_ID.ToString() + "_" + device.Layout + "_selector.png";
                }
                else
                {
                    item.ActiveImagePath = "/Images/Basic_Mouse.png";
                    item.InactiveImagePath = "/Images/Basic_Keyboard.png";
                }
                Category.DeviceCollection.Add(item);                
                int clfCount = ApplicationSetting._instance.OptionalInstalledModules.Count;                
                // The category goes in ahead of the last (optional modules + 1) entries. For
                // example, with 8 entries and 2 optional modules it is inserted at index 5, so the
                // last three entries stay at the end.
                objTabMenuVM.GetPluginTypeList.Insert((objTabMenuVM.GetPluginTypeList.Count - (clfCount + 1)), Category); 
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Method to Get Device Instance
        /// </summary>
        private DeviceInstance GetDeviceInstance(int productId)
        {          
            // Takes the first plugged device with the given product ID, so when two devices share
            // that ID the later one is never returned.
            Device device = ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.FirstOrDefault(t => t.Product_ID == productId);
            return DeviceHelper.GetDeviceInstance(device);
        }

        /// <summary>
        /// Method to Get New Device Type value of device
        /// </summary>
        private uint GetNewDeviceTypeValue(Device device)
        {
            uint newDeviceType = device.Type;
            DeviceInstance deviceInstance = DeviceHelper.GetDeviceInstance(device);
            // A device whose instance requests a category remap is grouped under that category
            // type instead of its own.
            if (deviceInstance.IsRemapCategory)
            {
                // Convert.ToUInt16 throws OverflowException for a value outside 0 to 65535. No
                // catch here, so the exception reaches the caller.
                newDeviceType = Convert.ToUInt16(deviceInstance.RemapCategoryType);
            }
            return newDeviceType;
        }

        /// <summary>
        /// Method to Validate if image path is resolvable
        /// </summary>
        public static bool ResourceImageExist(Uri uri)
        {
            try
            {
                // BitmapImage loads from the URI in its constructor. A pack resource that cannot
                // be found throws there, is logged and gives false.
                var img = new System.Windows.Media.Imaging.BitmapImage(uri);
                return img.UriSource == uri;
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Exception: Resource Image does not exist " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Maps a menu type key to its localized top-bar label in upper case. An unknown or null
        /// key is returned unchanged. If a matching resource is missing, TryFindResource gives null
        /// and ToString throws to the caller.
        /// </summary>
        public string AssigningTypeCode(string type)
        {
            if (type == "MOUSE")
            {
                return Application.Current.TryFindResource("topBarMouse").ToString().ToUpper();
            }
            else if (type == "SYNAPSE")
            {
                return Application.Current.TryFindResource("topBarSynapse").ToString().ToUpper();
            }
            else if (type == "KEYBOARD")
            {
                return Application.Current.TryFindResource("topBarKeyboard").ToString().ToUpper();
            }
            else if (type == "AUDIO")
            {
                return Application.Current.TryFindResource("topBarHeadset").ToString().ToUpper();
            }
            else if (type == "KEYPAD")
            {
                return Application.Current.TryFindResource("topBarKeypad").ToString().ToUpper();
            }
            else if (type == "MOUSEMAT")
            {
                return Application.Current.TryFindResource("topBarMousemat").ToString().ToUpper();
            }
            else if (type == "PROFILES")
            {
                return Application.Current.TryFindResource("topBarProfiles").ToString().ToUpper();
            }
            else if (type == "MOUSE+MAT")
            {
                return Application.Current.TryFindResource("topBarMousePlusMat").ToString().ToUpper();
            }
            return type;
        }

        /// <summary>
        /// Method to Add Sub Device (Interface)
        /// </summary>
        private void AddSubDevice(Device device)
        {
            try
            {
                int count = 0;

                // Create PluginModel
                PluginModel item = new PluginModel();
                item.ProductID = device.Product_ID;
                item.Name = device.Name;
                // PluginCode takes the raw device name before the localized name below can replace
                // item.Name, so the two can differ.
                item.PluginCode = item.Name;
                item.EditionID = device.Edition_ID;
                item.Handle = device.Handle;
                item.Layout = device.Layout;
                item.SerialNumber = device.Serial_Number;
                item.VendorID = device.Vendor_ID;
                item.TypeValue = device.Type;

                item.PluginImagePath = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/PluginImages/" + device.Product_ID.ToString() + "_" + device.Edition_ID.ToString() + "_" + device.Layout.ToString() + ".png";

                if (Application.Current.TryFindResource(device.Product_ID + "_" + device.Edition_ID) != null && Application.Current.TryFindResource(device.Product_ID + "_" + device.Edition_ID).ToString() != "")
                {
                    item.Name = Application.Current.TryFindResource(device.Product_ID + "_" + device.Edition_ID).ToString();
                }
                uint parentID = device.Product_ID;

                DeviceInstance deviceInstance = DeviceHelper.GetDeviceInstance(device);
                if (deviceInstance.ParentId != 0)
                {
                    parentID = deviceInstance.ParentId;
                }
                // Same image choice as AddDeviceCategory, except that a child device always gets
                // its parent's image and there is no check for a child image of its own.
                string resourcesFolder = UtilityFunctions.GetBaseDirectoryPath() + "..\\..\\Ixtelin." + parentID + "_" + device.Edition_ID + ".UI";
                if (Directory.Exists(resourcesFolder) && Directory.GetFiles(resourcesFolder, "Ixtelin.Welbevia_" + parentID + "_" + device.Edition_ID + ".Resources.dll").Any())
                {
                    item.PluginImagePath = "pack://application:,,,/Ixtelin.Welbevia_" + parentID + "_" + device.Edition_ID + ".Resources;component/PluginImages/" + parentID.ToString() + "_" + device.Edition_ID.ToString() + "_" + device.Layout.ToString() + ".png";
                }

                // Type uses the raw device type, while UIType and the category match below use the
                // remapped type.
                item.Type = Common.UtilityFunctions.pluginListDictionary.Where(p => p.Value == device.Type).Select(p => p.Key).FirstOrDefault();
                uint newDeviceType = GetNewDeviceTypeValue(device);
                item.UIType = Common.UtilityFunctions.pluginListDictionary.Where(p => p.Value == newDeviceType).Select(p => p.Key).FirstOrDefault();
                item.IsDeviceLoaded = false;
                if (item != null)
                {
                    count++;
                }
                // As in AddDeviceCategory, selector images need nonzero product, edition and
                // layout values. Otherwise the generic images are used.
                if (device.Product_ID != 0 && device.Edition_ID != 0 && device.Layout != 0)
                {
                    item.ActiveImagePath = "../PluginImages/" + device.Product_ID.ToString() + "_" + device.Edition_ID.ToString() + "_" + device.Layout + "_selector.png";
                    item.InactiveImagePath = "../PluginImages/" + device.Product_ID.ToString() + "_" + device.Edition_ID.ToString() + "_" + device.Layout + "_selector.png";
                }
                else
                {
                    item.ActiveImagePath = "/Images/Basic_Mouse.png";
                    item.InactiveImagePath = "/Images/Basic_Keyboard.png";
                }                
                uint currentType = GetNewDeviceTypeValue(device);
                // The device is added to every category whose TypeValue equals its remapped type,
                // and each such category's Count rises by one. When no category matches, the
                // device is not shown anywhere.
                foreach (PluginTypeModel type in objTabMenuVM.GetPluginTypeList)
                {
                    if (type.TypeValue == currentType)
                    {
                        int typeCount = type.Count;
                        type.DeviceCollection.Add(item);
                        type.Count = typeCount + 1;
                    }
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Method to launch upgrade synapse [Settings window on upgrade btn click in strip]
        /// </summary>
        private void btnUpgrade_Click(object sender, RoutedEventArgs e)
        {
            // Opens SYNAPSE at tab 1. If the SYNAPSE view is already showing, only its tab changes
            // and it is not reloaded.
            SynapsePlugin(1, false);
            objPlugin = null;
        }

        /// <summary>
        /// Method to drag synapse while clicking on left mouse down and draga around the screen
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The window can be dragged only when the press lands on the ListBox named
            // "ModulesListBox" and comes from the left button.
            if (!e.Source.ToString().Equals("Welbevia.Macros.Plugins.Main.MainView") && !e.Source.ToString().Equals("Ixtelin.ChromaStudio.UI.MainControl") && e.Source.GetType() == typeof(ListBox) && (e.Source as System.Windows.Controls.ListBox).Name == "ModulesListBox")
            {
                if (e.ChangedButton == MouseButton.Left)
                {
                    DragMove();
                }
            }
        }

        /// <summary>
        /// Method to detect mouse down event of left mouse button on any plugin's UI.
        /// </summary>
        private void pluginContent_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Runs before any plugin control handles the press, so any left click inside the
                // plugin area closes the product selector.
                MainTabMenu.HideProductSelector();
                // This runs on every left-button press; the handler is removed before it is added,
                // so each button keeps a single Click handler.
                Button btnUpgradeInSettings = FindElementByName<Button>(pluginContent, "UpgardeBtn");
                if (btnUpgradeInSettings != null)
                {
                    btnUpgradeInSettings.Click -= new RoutedEventHandler(UpgardeBtn_Click);
                    btnUpgradeInSettings.Click += new RoutedEventHandler(UpgardeBtn_Click);
                }
                // The effects upgrade button is routed to the same handler as the main upgrade
                // button, with the same remove-then-add step.
                Button btnUpgradeEffectsInSettings = FindElementByName<Button>(pluginContent, "UpgardeBtnEffects");
                if (btnUpgradeEffectsInSettings != null)
                {
                    btnUpgradeEffectsInSettings.Click -= new RoutedEventHandler(UpgardeBtn_Click);
                    btnUpgradeEffectsInSettings.Click += new RoutedEventHandler(UpgardeBtn_Click);
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Enable disable back Forth History Button cta
        /// </summary>
        void EnableDisableBackForthHistory()
        {
            try
            {
                // With one history entry or none there is nowhere to go, so both arrows are
                // disabled in the else branch.
                if (objUserNavigationHistory.UserNavigation.Count > 1)
                {
                    // Forward is enabled when an entry exists after the current one, and back when
                    // one exists before it. For example, with 3 entries and the current one at
                    // index 1 both are enabled; at index 2 only back is.
                    int currentIndex = objUserNavigationHistory.UserNavigation.FindIndex(p => p.IsCurrent.Equals(true));
                    // If no entry is marked current, FindIndex gives -1. Forward is then enabled
                    // and back disabled.
                    if (currentIndex + 1 <= objUserNavigationHistory.UserNavigation.Count - 1)
                    { ctlBFArrowForward.IsEnabled = true; }
                    else { ctlBFArrowForward.IsEnabled = false; }
                    if (currentIndex > 0)
                    { ctlBFArrowBack.IsEnabled = true; }
                    else { ctlBFArrowBack.IsEnabled = false; }

                }
                else
                {
                    ctlBFArrowBack.IsEnabled = false;
                    ctlBFArrowForward.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// update user navigation for Settings window
        /// </summary>
        void UpdateUserHistoryForSetting(int IsBackForward)
        {
            try
            {
                UserNavigationModel objModel = new UserNavigationModel();
                objModel.DeviceName = "SETTING";
                // The history entry's menu item is the first dictionary key mapped to
                // PROFILESETTING. IsCurrent is set so the history can mark this entry as the one
                // shown.
                objModel.MenuItem = Common.UtilityFunctions.pluginListDictionary.Where(p => p.Value == (int)ProfileListenerTypeEnum.PROFILESETTING).Select(p => p.Key).FirstOrDefault();
                objModel.IsCurrent = true;
                UtilityFunctions.TraceAndUpdateUserNavigationHistory(objModel, IsBackForward);
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Exception: " + Environment.NewLine + ex.ToString());
            }
            // Outside the try, so the arrow buttons are refreshed even when recording the history
            // entry fails.
            EnableDisableBackForthHistory();

        }

        /// <summary>
        /// Update user macro navigation to history
        /// </summary>
        private void UpdateUserHistoryForMacro(int IsBackForward)
        {
            try
            {
                Common.UserNavigationModel objModel = new Common.UserNavigationModel();
                objModel.DeviceName = Constants.IXTELIN_MACRO_MODULE;
                objModel.MenuItem = Common.UtilityFunctions.pluginListDictionary.Where(p => p.Value == (int)ProfileListenerTypeEnum.IXTELIN_MACRO).Select(p => p.Key).FirstOrDefault();
                objModel.IsCurrent = true;                
                Common.UtilityFunctions.TraceAndUpdateUserNavigationHistory(objModel, IsBackForward);
                // Inside the try, so the bottom cover is hidden only when the macro entry was
                // recorded without an exception.
                bottomProductCover.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Exception: " + Environment.NewLine + ex.ToString());
            }
            EnableDisableBackForthHistory();
        }

        /// <summary>
        /// on synapse window state changed
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            var window = (Window)sender;            
        }

        /// <summary>
        /// Highlight specific left tab menu
        /// </summary>
        private void HighLightSpecificMainTabMenu(UserNavigationModel obModel)
        {
            try
            {
                // Every entry is deselected first, so a null model leaves no menu entry selected.
                foreach (PluginTypeModel oTypeList in objTabMenuVM.GetPluginTypeList)
                {
                    oTypeList.IsSelected = false;
                }
                if (obModel != null)
                {
                    System.Collections.Generic.IEnumerable<PluginTypeModel> selectedProfile = objTabMenuVM.GetPluginTypeList.Where(p => p.Type.Equals(obModel.MenuItem));
                    // Selects the first entry whose Type matches the model's MenuItem, unless that
                    // entry is "SETTING". If nothing matches, FirstOrDefault gives null, the
                    // exception is logged, and all entries stay deselected.
                    if (selectedProfile.FirstOrDefault().Type.ToString() != "SETTING")
                    {
                        selectedProfile.FirstOrDefault().IsSelected = true;
                    }
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Exception: " + Environment.NewLine + ex.ToString());
            }

        }

        /// <summary>
        /// Method to Update Current Plugin
        /// </summary>
        private void UpdateCurrentPulgin(PluginModel plugin)
        {
            try
            {
                DeviceInfo deviceInfo = new DeviceInfo();
                // Copies the plugin's identity into the application's current device. Negative
                // numeric values become 0, so for example an EditionID of -1 is stored as 0.
                deviceInfo.Edition_ID = plugin.EditionID > 0 ? plugin.EditionID : 0;
                deviceInfo.Name = plugin.Name == "" ? "" : plugin.Name;
                deviceInfo.Product_ID = plugin.ProductID < 0 ? 0 : plugin.ProductID;
                deviceInfo.Serial_Number = plugin.SerialNumber == "" ? "" : plugin.SerialNumber;
                deviceInfo.Type = plugin.TypeValue < 0 ? 0 : plugin.TypeValue;
                deviceInfo.Vendor_ID = plugin.VendorID < 0 ? 0 : plugin.VendorID;
                deviceInfo.Layout = plugin.Layout < 0 ? 0 : plugin.Layout;
                deviceInfo.Handle = plugin.Handle < 0 ? 0 : plugin.Handle;

                // The shared current device is updated before CurentPlugin changes, so code that
                // reacts to the new plugin already sees the matching device.
                ApplicationSetting.GetApplicationSettingInstance().CurrentDevice = deviceInfo;
                // Unlike SynapsePlugin, this leaves isLoadSynapseFromSettings true after it
                // returns. A null plugin throws before either value is changed.
                isLoadSynapseFromSettings = true;
                objTabMenuVM.CurentPlugin = plugin;
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Method to get Settings Plugin
        /// </summary>
        private PluginModel GetSettingsPlugin()
        {
            // Name, Type, UIType and PluginCode all hold the same key, the first one mapped to
            // PROFILESETTING. The model starts out selected and has the category "None".
            PluginModel oSettingsPlugin = new PluginModel() { IsSelected = true };
            oSettingsPlugin.Name = Common.UtilityFunctions.pluginListDictionary.Where(p => p.Value == (int)ProfileListenerTypeEnum.PROFILESETTING).Select(p => p.Key).FirstOrDefault();
            oSettingsPlugin.Type = Common.UtilityFunctions.pluginListDictionary.Where(p => p.Value == (int)ProfileListenerTypeEnum.PROFILESETTING).Select(p => p.Key).FirstOrDefault();
            oSettingsPlugin.UIType = oSettingsPlugin.Type;
            oSettingsPlugin.PluginCategory = "None";
            oSettingsPlugin.PluginCode = Common.UtilityFunctions.pluginListDictionary.Where(p => p.Value == (int)ProfileListenerTypeEnum.PROFILESETTING).Select(p => p.Key).FirstOrDefault();
            return oSettingsPlugin;
        }

    }
}
