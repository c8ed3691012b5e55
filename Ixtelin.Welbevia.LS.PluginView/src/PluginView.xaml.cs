/*
 * Shows each connected device as a plugin UserControl on the canvasItems canvas and keeps the
 * studio view model's preset groups (quick selections) in step with those plugins. LoadDevice and
 * RemoveDevice both update the shared deviceCollection list, hand the device to PositioningHelper,
 * and then call ArrangePlugins. Preset groups are rebuilt from the plugins on the canvas. A plugin
 * of product type 5 or 11 can host one further plugin inside its "cnvMousePlacement" canvas, so
 * several methods look there in addition to canvasItems.Children. Most methods cast DataContext to
 * ChromaStudioVM, so it must be one before they run.
 */
using Contract.Common;
using Contract.ZentevikHue;
using Ixtelin.Welbevia.ChromaStudioViewModel;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.CustomProperties;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.LigthingStudioModel;
using Ixtelin.Welbevia.PresetGroups;
using Ixtelin.Welbevia.SaveRemappedButton;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Ixtelin.Welbevia.LS.PluginView
{
    public partial class PluginView : UserControl
    {
        public event Action LoadChromaDeviceCompleted;

        private string LastPropertyName;
        private bool isUndoRedoCalled;
        private bool callFromAutomaticSelectionChange;
        private int UndoRedoCount;
        /// <summary>
        /// Devices currently placed on the canvas, identified by product ID and edition ID.
        /// LoadDevice uses it to skip devices it already holds, and RemoveDevice uses it to find a
        /// device's type.
        /// </summary>
        private ObservableCollection<DeviceInfo> deviceCollection;
        /// <summary>
        /// Loads, removes and arranges plugin controls on canvasItems for the devices in
        /// deviceCollection.
        /// </summary>
        private PositioningHelper objPositioning;
        private SelectionHelper objSelectionHelper;
        private ToolbarOptions objToolbar;
        public EffectsMapping objEffectMapping;
        private DeviceEventsClient _client;
        private Common.LightingEffectsClient _lightingClient;

        private bool mouseDown = false;
        private Point mouseDownPos;
        private string message;
        private bool isUndoCalled;
        private bool isRedoCalled;
        private bool callfromEffectTypeChange;
        /// <summary>
        /// Set by LoadDevice to the instance of the device it is loading, before that device's
        /// product ID is replaced by its parent ID.
        /// </summary>
        private DeviceInstance deviceInstance;
        Point? lastDragPoint = null;
        Ixtelin.Welbevia.EffectPropertiesBase.EffectPropertiesBase objCopiedEffect;
        List<Ixtelin.Welbevia.EffectPropertiesBase.EffectPropertiesBase> listCopiedEffects;
        private double fitAll_ZoomValue;
        private bool updateCounter = true;

        /// <summary>
        /// Creates the helpers and the empty device list before the Loaded and Unloaded handlers
        /// are attached, so those handlers never find them null. listCopiedEffects starts as an
        /// empty list rather than null.
        /// </summary>
        public PluginView()
        {
            InitializeComponent();
            fitAll_ZoomValue = 0;
            deviceCollection = new ObservableCollection<DeviceInfo>();
            objPositioning = new PositioningHelper();
            objSelectionHelper = new SelectionHelper();
            objEffectMapping = new EffectsMapping();
            objToolbar = new ToolbarOptions();
            _lightingClient = new LightingEffectsClient();
            callFromAutomaticSelectionChange = false;
            Loaded += PluginView_Loaded;
            Unloaded += PluginView_Unloaded;

            LastPropertyName = string.Empty;
            isUndoCalled = false;
            isRedoCalled = false;

            objCopiedEffect = null;
            listCopiedEffects = new List<Ixtelin.Welbevia.EffectPropertiesBase.EffectPropertiesBase>();
        }

        #region Public Methods
        /// <summary>
        /// Collapses every device plugin on the canvas
        /// </summary>
        public void HideDevice()
        {
            // Each child is cast to UserControl by the foreach, so a child of any other type
            // throws InvalidCastException.
            foreach (UserControl plugin in canvasItems.Children)
            {
                //Hide device
                plugin.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Shows every device plugin on the canvas
        /// </summary>
        public void DisplayDevice()
        {
            foreach (UserControl plugin in canvasItems.Children)
            {
                //Display device
                plugin.Visibility = Visibility.Visible;
                //If mousepalcement present then visible the first plugin
                Canvas cnv = (Canvas)plugin.FindName("cnvMousePlacement");
                if (cnv != null && cnv.Children?.Count > 0)
                {
                    cnv.Children[0].Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Nests the plugin of the profile's Z == 1 device inside the cnvMousePlacement canvas of a
        /// type 5 or 11 plugin. This happens only when the profile has such an entry, both plugins
        /// are on the canvas, and the host's canvas is still empty.
        /// </summary>
        public void RearrangePlugins()
        {
            // Only the first DevicePositions entry with Z == 1 is used as the device to nest.
            if (((ChromaStudioVM) DataContext).StudioModel.SelectedLightingProfile.DevicePositions.Where(p => p.DevicePosition.Z == 1).Count() > 0)
            {
                DeviceInfo plugedDevice = ((ChromaStudioVM) DataContext).StudioModel.SelectedLightingProfile.DevicePositions.Where(p => p.DevicePosition.Z == 1).FirstOrDefault();

                UserControl hideBasePlugin = null;
                UserControl showBasePlugin = null;
                foreach (UserControl plugin in canvasItems.Children)
                {
                    int pluginType = Convert.ToInt32(plugin.GetValue(LED.ProductType).ToString());
                    int pluginProdID = Convert.ToInt32(plugin.GetValue(LED.ProductId).ToString());
                    int pluginEditionID = Convert.ToInt32(plugin.GetValue(LED.EditionID).ToString());
                    // If several plugins have type 5 or 11, the last one in the loop becomes the
                    // host.
                    if (pluginType == 5 || pluginType == 11)
                    {
                        hideBasePlugin = plugin;
                    }
                    else if (pluginType == 1)
                    {
                        if (plugedDevice.Product_ID == pluginProdID && plugedDevice.Edition_ID == pluginEditionID)
                        {
                            showBasePlugin = plugin;
                        }
                    }
                }

                if (hideBasePlugin != null && showBasePlugin != null)
                {
                    Canvas mousePlaceCanvas = hideBasePlugin.FindName("cnvMousePlacement") as Canvas;
                    // Nesting happens only into an empty canvas, so a repeated call does not move
                    // a second plugin in.
                    if (mousePlaceCanvas.Children.Count == 0)
                    {
                        canvasItems.Children.Remove(showBasePlugin);
                        mousePlaceCanvas.Children.Add(showBasePlugin);
                        // Coordinates are now relative to the host's cnvMousePlacement canvas, so
                        // (0, 0) puts the nested plugin at its top-left corner.
                        showBasePlugin.SetValue(Canvas.LeftProperty, Convert.ToDouble("0"));
                        showBasePlugin.SetValue(Canvas.TopProperty, Convert.ToDouble("0"));
                    }
                }
            }
        }

        /// <summary>
        /// Update Quik Selection Lanugage on language change
        /// </summary>
        public void UpdateQuickSelectionsLanguage()
        {
            ((ChromaStudioVM)DataContext).StudioModel.PresetsGroup.Clear();

            // PresetsGroup was just cleared, so each group is rebuilt from the plugins now on the
            // canvas.
            foreach (UserControl plugin in canvasItems.Children)
            {
                // Convert.ToUInt16 throws OverflowException for values above 65535 or below zero.
                uint productId = Convert.ToUInt16(plugin.GetValue(LED.ProductId));
                uint editionID = Convert.ToUInt16(plugin.GetValue(LED.EditionID));
                uint stripNumber = Convert.ToUInt16(plugin.GetValue(LED.StripNumber));

                // Only one group per product ID is built, and the first plugin with that ID
                // supplies it. Plugins sharing a product ID are covered together by the
                // region-based branch.
                if (!((ChromaStudioVM)DataContext).StudioModel.PresetsGroup.Any(t => t.PresetDevice.Product_ID == productId))
                {
                    Ixtelin.Welbevia.Common.DeviceInfo deviceInfo = new Ixtelin.Welbevia.Common.DeviceInfo { Product_ID = productId, Edition_ID = editionID, StripNumber = stripNumber };
                    var deviceInstance = Ixtelin.Welbevia.Common.DeviceHelper.GetDeviceInstance(Common.UtilityFunctions.ConvertDevice(deviceInfo));

                    PresetGroup objQuickSelection = null;
                    Ixtelin.Welbevia.ChromaStudio.ControlInterface.ControlInterface control = (Ixtelin.Welbevia.ChromaStudio.ControlInterface.ControlInterface)(object)plugin;

                    if (!deviceInstance.IsRegionBased)
                    {
                        //set all quick selection value calculate like this
                        objQuickSelection = control.getQuickSelection(deviceInfo);
                    }
                    else if (deviceInstance.IsRegionBased)
                    {
                        // Collects the strip numbers of all plugins with this product ID. For
                        // example, three plugins with one product ID and strips 1, 2 and 3 give
                        // [1, 2, 3].
                        List<int> stripNumbers = (canvasItems.Children.Cast<UserControl>().Where(p => productId == Convert.ToUInt16(p.GetValue(LED.ProductId))).Select(p => Convert.ToInt32(p.GetValue(LED.StripNumber)))).ToList();

                        objQuickSelection = control.getQuickSelection(deviceInfo, stripNumbers);
                    }

                    if (objQuickSelection != null)
                    {
                        ((ChromaStudioVM)DataContext).StudioModel.PresetsGroup.Add(objQuickSelection);
                    }

                    // A host's nested plugin is reached only through its host, so its preset group
                    // is added here. This runs only in the branch where the host's product was not
                    // yet present.
                    if (Convert.ToInt16(plugin.GetValue(LED.ProductType)) == 5 || Convert.ToInt16(plugin.GetValue(LED.ProductType)) == 11)
                    {
                        Canvas mousedPlacementCanvas = plugin.FindName("cnvMousePlacement") as Canvas;

                        if (mousedPlacementCanvas.Children.Count > 0)
                        {
                            productId = Convert.ToUInt16(mousedPlacementCanvas.Children[0].GetValue(LED.ProductId));
                            editionID = Convert.ToUInt16(mousedPlacementCanvas.Children[0].GetValue(LED.EditionID));

                            Ixtelin.Welbevia.Common.DeviceInfo plugDevice = new Ixtelin.Welbevia.Common.DeviceInfo { Product_ID = productId, Edition_ID = editionID };
                            PresetGroup objMousePad = null;
                            objMousePad = ((Ixtelin.Welbevia.ChromaStudio.ControlInterface.ControlInterface)(object)mousedPlacementCanvas.Children[0]).getQuickSelection(plugDevice);
                            if (objMousePad != null)
                            {
                                ((ChromaStudioVM)DataContext).StudioModel.PresetsGroup.Add(objMousePad);
                            }
                        }
                    }
                }
            }

            // Runs only after PresetsGroup has been fully rebuilt.
            UpdateQuickSelections();
        }

        private void PluginView_OnStatusChanged(ZentevikHueStatus obj)
        {
            // Dispatcher.Invoke runs the body synchronously on the UI thread, where the canvas and
            // view-model collections can be changed.
            Dispatcher.Invoke(() =>
            {
                if (obj == ZentevikHueStatus.DONE_COMPLETED)
                {
                    this.RefreshChromaDevices();
                }
                else if (obj != ZentevikHueStatus.CONNECTED && obj != ZentevikHueStatus.ALL_OK)
                {
                    //remove Light Strip device
                    if (DataContext is ChromaStudioVM)
                    {
                        // ToList iterates a copy, so changes to ChromaConnectedDevices during
                        // RemoveDevice cannot break the loop.
                        foreach (var device in (DataContext as ChromaStudioVM).ChromaConnectedDevices.ToList())
                        {
                            if (device.Product_ID == 769)
                            {
                                RemoveDevice(Common.UtilityFunctions.ConvertDevice(device));
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Collect Quik Selection for Plugged Device.
        /// </summary>
        /// <param name="objDevice"></param>
        /// <returns></returns>
        public async Task LoadDevice(Device objDevice)
        {
            RzLogger.WriteLine("LoadDevice:" + objDevice);
            // A child device is stored under its parent's product ID. For example, a device with
            // Product_ID 200 whose instance has ParentId 100 is checked and stored as product 100;
            // a ParentId of 0 keeps 200.
            uint ParentId = objDevice.Product_ID;
            if (DeviceHelper.GetDeviceInstance(objDevice).ParentId != 0)
            {
                ParentId = DeviceHelper.GetDeviceInstance(objDevice).ParentId;
            }
            //if refreshevents are triggered twice then the load device will be called two times, so it should prevented in the LoadDevice function itself.
            if (deviceCollection.Where(z => z.Product_ID == ParentId && z.Edition_ID == objDevice.Edition_ID).FirstOrDefault() == null)
            {
                // The instance is read before the next line overwrites Product_ID with the parent
                // ID.
                deviceInstance = DeviceHelper.GetDeviceInstance(objDevice);
                // This changes the caller's Device object, so the caller sees the parent ID
                // afterwards.
                objDevice.Product_ID = ParentId;

                DeviceInfo objDeviceInfo = Common.UtilityFunctions.ConvertToDeviceInfo(objDevice);
                // The entry is added before the await, so a second call arriving while positioning
                // is pending finds it and returns early.
                deviceCollection.Add(objDeviceInfo);

                // Places the new device's plugin on canvasItems; the loop below then reads all
                // plugins, including the new one.
                await objPositioning.LoadDevice(objDeviceInfo, canvasItems, deviceCollection, this.DataContext);
                foreach (UserControl plugin in canvasItems.Children)
                {
                    //set all quick selection value calculate like this
                    PresetGroup objQuickSelection = null;

                    // Region-based plugins get no preset group here. Each other plugin is asked
                    // for a quick selection using the newly loaded device's info, not its own.
                    if (objPositioning.GetDeviceInstance(Convert.ToInt32(plugin.GetValue(LED.ProductId))).IsRegionBased == false)
                    {
                        objQuickSelection = ((Ixtelin.Welbevia.ChromaStudio.ControlInterface.ControlInterface)(object)plugin).getQuickSelection(objDeviceInfo);

                        if (Convert.ToInt16(plugin.GetValue(LED.ProductType)) == 5 || Convert.ToInt16(plugin.GetValue(LED.ProductType)) == 11)
                        {
                            Canvas mousedPlacementCanvas = plugin.FindName("cnvMousePlacement") as Canvas;

                            if (mousedPlacementCanvas.Children.Count > 0)
                            {
                                PresetGroup objMousePad = null;

                                int productId = Convert.ToInt16(mousedPlacementCanvas.Children[0].GetValue(LED.ProductId));
                                int editionId = Convert.ToInt16(mousedPlacementCanvas.Children[0].GetValue(LED.EditionID));
                                // The nested plugin's preset is built only when its device is
                                // still listed in deviceCollection.
                                DeviceInfo deviceInfo = deviceCollection.Where(z => z.Product_ID == productId && z.Edition_ID == editionId).FirstOrDefault();
                                if (deviceInfo != null)
                                {
                                    objMousePad = ((Ixtelin.Welbevia.ChromaStudio.ControlInterface.ControlInterface)(object)mousedPlacementCanvas.Children[0]).getQuickSelection(deviceInfo);

                                    if (objMousePad != null)
                                    {
                                        // The nested device's group is added only if no group with
                                        // the same product ID and edition ID exists yet.
                                        if (((ChromaStudioVM)DataContext).StudioModel.PresetsGroup.Where(x => x.PresetDevice.Product_ID == productId && x.PresetDevice.Edition_ID == editionId).Count() == 0)
                                        {
                                            ((ChromaStudioVM)DataContext).StudioModel.PresetsGroup.Add(objMousePad);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (objQuickSelection != null)
                    {
                        ((ChromaStudioVM)DataContext).StudioModel.PresetsGroup.Add(objQuickSelection);
                    }
                }

                //after collecting quick selection values call arrangeplugins in positioninghelper
                objPositioning.ArrangePlugins(deviceCollection, canvasItems, this.DataContext);

                // Zoom is reapplied after arranging, so the fit-all level covers the new layout.
                SetDefaultZoomLevel();
                //For onboarded device to display LED selection
                UserControl onboardDevice = canvasItems.Children.OfType<UserControl>().Where(p => (uint)p.GetValue(LED.ProductId) == objDevice.Product_ID && (uint)p.GetValue(LED.EditionID) == objDevice.Edition_ID).FirstOrDefault();
                // The plugin is matched against objDevice, whose Product_ID is now the parent ID.
                // The (uint) casts in the lookup are unboxing casts, so they succeed only when the
                // properties store a uint.
                if (onboardDevice != null)
                {
                    this.SubscribeMouseEnterEvent(onboardDevice);
                }
            }
        }

        /// <summary>
        /// Applies the fit-all zoom only when the cmbZoomer combo box exists and its first entry is
        /// selected; otherwise the current zoom stays.
        /// </summary>
        public  void SetDefaultZoomLevel()
        {
            ComboBox cmbZoomer = Common.UtilityFunctions.FindElementByName<ComboBox>(this, "cmbZoomer");
            if(cmbZoomer!=null)
            {
                if (cmbZoomer.SelectedIndex == 0)
                {
                    SetFitAllZoomLevel();
                }
            }
        }
        /// <summary>
        /// Remove deivce from ChromaStudio
        /// </summary>
        /// <param name="objDevice"></param>
        public void RemoveDevice(Device objDevice)
        {
            // Null when the device is not in deviceCollection; the list is then left unchanged.
            DeviceInfo objDeviceInfo = deviceCollection.Where(p => p.Product_ID == objDevice.Product_ID && p.Edition_ID == objDevice.Edition_ID).FirstOrDefault();
            Device deviceInfo = new Device();
            bool isbasePlughassetting = false;
            for (int i = 0; i < deviceCollection.Count(); i++)
            {
                if (deviceCollection[i].Product_ID == objDevice.Product_ID && deviceCollection[i].Edition_ID == objDevice.Edition_ID)
                {
                    // A type 5 or 11 host may carry a nested plugin, which must be reloaded once
                    // the host is gone.
                    if (deviceCollection[i].Type == 5 || deviceCollection[i].Type == 11)
                    {
                        foreach (UserControl plugin in canvasItems.Children)
                        {
                            // The host plugin is matched by product ID only.
                            if (objDevice.Product_ID == Convert.ToInt16(plugin.GetValue(LED.ProductId)))
                            {
                                object canvasobj;
                                if ((canvasobj = plugin.FindName("cnvMousePlacement")) != null && ((Canvas)canvasobj).Children != null && ((Canvas)canvasobj).Children.Count > 0)
                                {
                                    UserControl mousepad = (UserControl)((Canvas)canvasobj).Children[0];
                                    deviceInfo.Product_ID = Convert.ToUInt16(mousepad.GetValue(LED.ProductId));
                                    deviceInfo.Edition_ID = Convert.ToUInt16(mousepad.GetValue(LED.EditionID));
                                    // deviceInfo is replaced by the matching entry from
                                    // PlugedDevices. If no entry matches, it becomes null, and the
                                    // check after arranging then skips the reload.
                                    deviceInfo = ApplicationSetting._instance.PlugedDevices.Where(x => x.Product_ID == deviceInfo.Product_ID && x.Edition_ID == deviceInfo.Edition_ID).FirstOrDefault();
                                    isbasePlughassetting = true;
                                    // This break leaves only the plugin loop; the outer loop still
                                    // removes the host entry and stops.
                                    break;
                                }
                            }
                        }
                    }
                    // The entry is removed only after its type and nested plugin have been read.
                    deviceCollection.RemoveAt(i);
                    break;
                }
            }

            // Removal happens before arranging, so the remaining plugins are laid out without the
            // removed one.
            objPositioning.RemoveDevice(objDeviceInfo, canvasItems, this.DataContext);

            objPositioning.ArrangePlugins(deviceCollection, canvasItems, this.DataContext);

            // The nested device is reloaded only when a host with a nested plugin was removed,
            // PlugedDevices has a match, and the device is still in deviceCollection.
            if (isbasePlughassetting && deviceInfo != null && deviceCollection.Where(p => p.Product_ID == deviceInfo.Product_ID && p.Edition_ID == deviceInfo.Edition_ID).FirstOrDefault() != null)
            {
                for (int i = 0; i < deviceCollection.Count(); i++)
                {
                    if (deviceCollection[i].Product_ID == deviceInfo.Product_ID && deviceCollection[i].Edition_ID == deviceInfo.Edition_ID)
                    {
                        // This entry must go first because LoadDevice returns early for any
                        // product and edition already in deviceCollection; otherwise the reload
                        // would do nothing.
                        deviceCollection.RemoveAt(i);
                        // The old group is found by product ID alone and removed, so the reload
                        // can supply a new one.
                        PresetGroup presetGroup = ((ChromaStudioVM)DataContext).StudioModel.PresetsGroup.Where(p => p.PresetDevice.Product_ID == deviceInfo.Product_ID).FirstOrDefault();
                        if (presetGroup != null)
                        {
                            ((ChromaStudioVM)DataContext).StudioModel.PresetsGroup.Remove(presetGroup);
                        }
                        break;
                    }
                }
                // Not awaited: LoadDevice runs up to its first await, and the rest of this method
                // continues before the reload finishes.
                LoadDevice(deviceInfo);
            }

            // Only the first group with this product ID is removed; edition is not compared.
            PresetGroup objQuickSelection = ((ChromaStudioVM)DataContext).StudioModel.PresetsGroup.Where(p => p.PresetDevice.Product_ID == objDevice.Product_ID).FirstOrDefault();

            if (objQuickSelection != null)
            {
                ((ChromaStudioVM)DataContext).StudioModel.PresetsGroup.Remove(objQuickSelection);
            }
        }

        /// <summary>
        ///  Returns the canvas that hosts the device plugins
        /// </summary>
        public Canvas GetParentCanvas()
        {
            return canvasItems;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Adds a newly plugged device to the selected profile's device positions, so the profile
        /// gets an entry for it. Only Add actions are handled, and nothing happens when no profile
        /// is selected.
        /// </summary>
        private void PlugedDevices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                var dInfo = new DeviceInfo();
                // Only the first of the new items is copied.
                dInfo.Product_ID = ((Device)e.NewItems[0]).Product_ID;
                dInfo.Serial_Number = ((Device)e.NewItems[0]).Serial_Number;
                dInfo.SKU_ID = ((Device)e.NewItems[0]).SKU_ID;
                dInfo.Vendor_ID = ((Device)e.NewItems[0]).Vendor_ID;
                dInfo.Type = ((Device)e.NewItems[0]).Type;
                dInfo.Name = ((Device)e.NewItems[0]).Name;
                dInfo.Layout = ((Device)e.NewItems[0]).Layout;
                dInfo.Handle = ((Device)e.NewItems[0]).Handle;
                dInfo.Firmware_Version = ((Device)e.NewItems[0]).Firmware_Version;
                dInfo.Edition_ID = ((Device)e.NewItems[0]).Edition_ID;
                if(((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile != null)
                {
                    // An entry is added only if the profile has none with this product ID,
                    // whatever its edition.
                    if (((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.DevicePositions.Where(p => p.Product_ID == ((Device)e.NewItems[0]).Product_ID).FirstOrDefault() == null)
                    {
                        ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile.DevicePositions.Add(dInfo);
                    }
                }
                
            }
        }

        /// <summary>
        /// When the view unloads, offers to save an uncommitted profile, then removes every
        /// connected device from the canvas.
        /// </summary>
        private async void PluginView_Unloaded(object sender, RoutedEventArgs e)
        {
            LightingStudioProfile objProfile = ((ChromaStudioVM)DataContext).StudioModel.SelectedLightingProfile;
            if (objProfile != null && objProfile.IsCommitted == false)
            {
                ((ChromaStudioVM)DataContext).StudioModel.CommitCount = 0;
                // Shows a modal dialog titled from the "saveLightPac" resource, owned by the main
                // window.
                MainWindow objMain = new MainWindow();
                objMain.titleText.Text = Application.Current.TryFindResource("saveLightPac").ToString();
                objMain.Owner = Application.Current.MainWindow;
                // The main window is dimmed while the modal dialog is open and restored at full
                // opacity after it closes.
                Application.Current.MainWindow.Opacity = 0.5;
                var dialogResult = objMain.ShowDialog();

                if (dialogResult.HasValue && dialogResult.Value)
                {
                    // Saves only when the dialog returns true; false or null skips the save.
                    await SaveRemappedResultOnUnloaded(objMain, objProfile);
                }
                // Runs after the save finishes, or straight away when nothing was saved.
                Application.Current.MainWindow.Opacity = 1;
            }
            // Devices are converted into a separate list first, so the removals below do not loop
            // over ChromaConnectedDevices itself.
            List<Device> lstDevice = new List<Device>();
            foreach(DeviceInfo dInfo in ((ChromaStudioVM)DataContext).ChromaConnectedDevices)
            {
                lstDevice.Add(Common.UtilityFunctions.ConvertDevice(dInfo));
            }
            foreach(var dInfo in lstDevice)
            {
                // Each removal repeats the positioning removal and ArrangePlugins, and may start a
                // reload of a nested device.
                RemoveDevice(dInfo);
            }
        }

        #endregion
    }
}
