/*
 * Hosts the studio screen: the constructor makes a ChromaStudioVM the DataContext, and the view
 * model's events decide which effect-properties control fills effectPropertiesCtrl. On Loaded the
 * control subscribes to language, device-collection, preview and model events, registers keyboard
 * shortcuts and loads every plugged device into mainPluginDisplay. Unloaded removes those
 * subscriptions and disposes PreviewDelegate.Instance. Sub-tab selection runs through
 * tbPluginSubMenu_SelectionChanged, which writes navigation history and may rebuild the whole
 * plugin. The flags selectedTabIndexInitialized, isMouseDown, isMouseUp and isFirstLoad are shared
 * between the tab mouse handlers, SelectionChanged and Unloaded, and they decide which of those
 * paths runs.
 */
namespace Ixtelin.ChromaStudio.UI
{
    using EffectsLayer;
    using Ixtelin.Welbevia.ChromaApps;
    using Ixtelin.Welbevia.ChromaStudioViewModel;
    using Ixtelin.Welbevia.Common;
    using Ixtelin.Welbevia.Configurator;
    using Ixtelin.Welbevia.Configurator.Plugins;
    using Ixtelin.Welbevia.DynamicTabMenuControl;
    using Ixtelin.Welbevia.EffectPropertiesBase;
    using Ixtelin.Welbevia.LightingEffectsModel;
    using Ixtelin.Welbevia.Model;
    using Ixtelin.Welbevia.Logging;
    using Ixtelin.Welbevia.PreviewEffectUtilities;
    using Ixtelin.Welbevia.RippleEffectPropertiesControl;
    using Ixtelin.Welbevia.StarlightPropertiesControl;
    using Ixtelin.Welbevia.ViewModel;
    using Ixtelin.Welbevia.ViewModelCommon;
    using Ixtelin.Welbevia.WaveEffectPropertiesControl;
    using Ixtelin.Synpase3.BreathingEffectProperties;
    using Ixtelin.Synpase3.BreathingEffectPropertiesControl;
    using Ixtelin.Synpase3.FireEffectProperties;
    using Ixtelin.Synpase3.FireEffectPropertiesControl;
    using Ixtelin.Synpase3.GroupEffectPropertiesControl;
    using Ixtelin.Synpase3.ReactiveEffectProperties;
    using Ixtelin.Synpase3.ReactiveEffectPropertiesControl;
    using Ixtelin.Synpase3.RippleEffectProperties;
    using Ixtelin.Synpase3.SpectrumEffectProperties;
    using Ixtelin.Synpase3.SpectrumEffectPropertiesControl;
    using Ixtelin.Synpase3.StarlightEffectProperties;
    using Ixtelin.Synpase3.StaticEffectProperties;
    using Ixtelin.Synpase3.StaticEffectPropertiesControl;
    using Ixtelin.Synpase3.WaveEffectProperties;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Xml.Serialization;
    using System.ComponentModel;

    public partial class MainControl : UserControl, CommonNavigationalPropertiesInterface
    {
        /// <summary>
        /// View model created from opened_from and set as DataContext. Several methods reach the
        /// same object through this.DataContext or effectList.DataContext instead, cast to
        /// ChromaStudioVM, so all three must keep pointing at one instance.
        /// </summary>
        private ChromaStudioVM StudioVM;
        /// <summary>
        /// Passed to TraceAndUpdateUserNavigationHistory by UpdatePluginHistory, which sets it back
        /// to -1 after each history entry. Other code can set it through IsBackForward.
        /// </summary>
        private int isBackForward;
        /// <summary>
        /// Set true after SelectionChanged has handled a selection, and by a completed tab click.
        /// While it is false, SelectionChanged also passes the first tab to updateTabStyle.
        /// </summary>
        private bool isMouseUp;
        /// <summary>
        /// Set on a tab mouse-down and cleared on the matching mouse-up. While it is set,
        /// SelectionChanged restores the tab stored in navigation history instead of accepting the
        /// new selection.
        /// </summary>
        private bool isMouseDown;
        private UserNavigationHistory objUserNavigationHistory;
        private DeviceInfo opened_from;
        /// <summary>
        /// Starts true. Selecting APPS sets it false, and a later STUDIO selection while it is
        /// false rebuilds the plugin content, then sets it true again.
        /// </summary>
        private bool isFirstLoad;
        /// <summary>
        /// While false, SelectionChanged processes tab changes. Unloaded sets it true so that its
        /// own reset of SelectedIndex to -1 is ignored.
        /// </summary>
        private bool selectedTabIndexInitialized;
        /// <summary>
        /// Only a DoWork handler is attached (in MainControl_Loaded). That handler posts the
        /// auto-save check to the UI thread.
        /// </summary>
        private BackgroundWorker bw = new BackgroundWorker();

        public MainControl(DeviceInfo device)
        {
            // Must run before any named element such as effectList, effectPropertiesCtrl or
            // tbPluginSubMenu is used below.
            this.InitializeComponent();
            this.selectedTabIndexInitialized = false;
            this.isFirstLoad = true;
            this.opened_from = device;
            // Loaded and Unloaded form a pair: every global subscription made in
            // MainControl_Loaded is removed in MainControl_Unloaded.
            this.Loaded += new RoutedEventHandler(this.MainControl_Loaded);
            this.Unloaded += new RoutedEventHandler(this.MainControl_Unloaded);
            // The view model is built from the device this control was opened from. Changing
            // Opened_from later affects only a later InitializePlugin call.
            this.StudioVM = new ChromaStudioVM(opened_from);
            this.objUserNavigationHistory = UserNavigationHistory.GetInstance();
            this.DataContext = StudioVM;
            (this.DataContext as ChromaStudioVM).PropertyChanged += new PropertyChangedEventHandler(this.MainControl_PropertyChanged);
            this.effectList.EffectChanged += new EventHandler<EffectsList.SelectedEffectEventArgs>(this.EffectList_EffectChanged);
            // Starts with the same value UpdatePluginHistory restores after recording a history
            // entry.
            this.isBackForward = -1;
            this.isMouseUp = false;
        }

        /// <summary>
        /// Only PropertiesPanelEnabled is handled. The value is read from effectList.DataContext,
        /// which is expected to be the same ChromaStudioVM that raised the event.
        /// </summary>
        private void MainControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PropertiesPanelEnabled")
            {
                effectPropertiesCtrl.IsEnabled = (this.effectList.DataContext as ChromaStudioVM).PropertiesPanelEnabled;
            }
        }

        /// <summary>
        /// Resets the same fields the constructor sets and replaces the view model and DataContext
        /// with a fresh one built from opened_from. It does not re-run InitializeComponent or
        /// re-attach Loaded and Unloaded.
        /// </summary>
        public void InitializePlugin()
        {
            this.selectedTabIndexInitialized = false;
            this.isFirstLoad = true;
            this.StudioVM = new ChromaStudioVM(opened_from);
            this.objUserNavigationHistory = UserNavigationHistory.GetInstance();
            this.DataContext = StudioVM;
            (this.DataContext as ChromaStudioVM).PropertyChanged += new PropertyChangedEventHandler(this.MainControl_PropertyChanged);
            this.effectList.EffectChanged += new EventHandler<EffectsList.SelectedEffectEventArgs>(this.EffectList_EffectChanged);
            this.isBackForward = -1;
            this.isMouseUp = false;
        }

        /// <summary>
        /// Handles UtilityFunctions.LanguageChange, which is subscribed on Loaded and removed on
        /// Unloaded. Only the currently selected sub-tab is refreshed: tabCustomize updates quick
        /// selections, the effect list and layer names, while tabApps updates the apps control's
        /// view-option text.
        /// </summary>
        private void UtilityFunctions_LanguageChanged()
        {
            if ((tbPluginSubMenu.SelectedItem as TabItem).Name == "tabCustomize")
            {
                mainPluginDisplay.UpdateQuickSelectionsLanguage();
                effectList.RefreshEffectList();

                LocalizeEffectLayers();
            }
            if ((tbPluginSubMenu.SelectedItem as TabItem).Name == "tabApps")
            {
                ChromaAppsControl chromaAppsControl = GetChromaAppsControl();
                if (chromaAppsControl != null)
                {
                    chromaAppsControl.UpdateSelectedViewOptionLanguage();
                }
            }
        }

        /// <summary>
        /// Renames a layer only while its name is still one of its properties' default names, so
        /// names the user typed are kept. For example, a Wave layer still carrying a default name
        /// gets the localized text for EffectType.Wave, while a layer renamed by the user keeps its
        /// name. Any exception is logged and swallowed, leaving the remaining layers unchanged.
        /// </summary>
        private void LocalizeEffectLayers()
        {
            try
            {
                // GetType() equality matches ChromaStudioVM exactly, so a DataContext of a derived
                // type is skipped.
                if (this.DataContext != null && this.DataContext.GetType() == typeof(ChromaStudioVM))
                {
                    if ((this.DataContext as ChromaStudioVM).StudioModel != null)
                    {
                        if ((this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile != null)
                        {
                            foreach (LightingEffects effect in (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList)
                            {
                                if (effect.Properties != null && effect.Properties.GetDefaultNames().Contains(effect.EffectName))
                                {
                                    effect.EffectName = UtilityFunctions.GetLocalizedValue(effect.EffectType);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("ChromaStudioUI: Error in Get LocalizeEffectLayers " + ex.ToString());
            }
        }

        /// <summary>
        /// Returns the apps control only when the TabControl's selected-content presenter is
        /// currently showing tabApps' template. Otherwise it returns null, and it also returns null
        /// after logging any exception.
        /// </summary>
        private ChromaAppsControl GetChromaAppsControl()
        {
            try
            {
                // PART_SelectedContentHost is the template part in which a WPF TabControl displays
                // the selected tab's content.
                ContentPresenter contentPresenter = this.tbPluginSubMenu.Template.FindName("PART_SelectedContentHost", this.tbPluginSubMenu) as ContentPresenter;
                if (null != contentPresenter && contentPresenter.ContentTemplate == this.tabApps.ContentTemplate)
                {
                    // Makes sure the data template has been expanded, so FindName can locate the
                    // named element inside it.
                    contentPresenter.ApplyTemplate();
                    return contentPresenter.ContentTemplate.FindName("chromaAppsControl", contentPresenter) as ChromaAppsControl;
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("ChromaStudioUI: Error in Get chromaAppsControl " + ex);
            }
            return null;
        }

        /// <summary>
        /// The flag is set before SelectedIndex is cleared, so the SelectionChanged raised by
        /// clearing it records no history and triggers no reload. Every handler removed here was
        /// added in the constructor or in MainControl_Loaded. Removing with a new delegate works
        /// because delegates with the same target and method compare equal.
        /// </summary>
        private void MainControl_Unloaded(object sender, RoutedEventArgs e)
        {
            this.selectedTabIndexInitialized = true;
            this.tbPluginSubMenu.SelectedIndex = -1;
            UtilityFunctions.LanguageChange -= this.UtilityFunctions_LanguageChanged;
            this.mainPluginDisplay.LoadChromaDeviceCompleted -= this.MainPluginDisplay_LoadChromaDeviceCompleted;
            if (this.effectList != null)
            {
                this.effectList.EffectChanged -= new EventHandler<EffectsList.SelectedEffectEventArgs>(this.EffectList_EffectChanged);
            }

            (this.effectList.DataContext as ChromaStudioVM).StudioModel.PropertyChanged -= new PropertyChangedEventHandler(this.StudioModel_PropertyChanged);
            ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.PlugedDevices_CollectionChanged);
            PreviewDelegate.Instance.OnSetPreviewEvent -= new SetPreviewEvent(this.Instance_OnSetPreviewEvent);
            // PreviewDelegate.Instance is disposed here, after this control's handler has been
            // detached from it.
            PreviewDelegate.Instance.Dispose();
        }

        /// <summary>
        /// Builds a navigation entry for the selected sub-tab and passes it to the shared history
        /// together with IsBackForward. MenuItem is the first pluginListDictionary key whose value
        /// is 1, or null if none has that value. Any failure is logged along with the current
        /// device name.
        /// </summary>
        private void UpdatePluginHistory()
        {
            try
            {
                TabItem item = this.tbPluginSubMenu.SelectedItem as TabItem;

                var v = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 1).Select(p => p.Key);
                UserNavigationModel objUserNavigationModel = new UserNavigationModel();

                objUserNavigationModel.MenuItem = v.FirstOrDefault();

                objUserNavigationModel.SubMenuItem = item.Header.ToString();
                objUserNavigationModel.SubMenuItemIndex = this.tbPluginSubMenu.SelectedIndex;
                objUserNavigationModel.IsCurrent = true;
                objUserNavigationModel.DeviceName = Constants.IXTELIN_CHROMA_MODULE;

                // Cleared before the trace call, which receives the new entry and the back/forward
                // value.
                this.objUserNavigationHistory.IsHistoryUpdate = false;
                UtilityFunctions.TraceAndUpdateUserNavigationHistory(objUserNavigationModel, this.IsBackForward);
                // Back to -1, so the next tab change is recorded with the default value unless
                // IsBackForward is set again first.
                this.IsBackForward = -1;
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        private void updateTabStyle(TabItem ti, bool IsFirstTab)
        {
        }

        /// <summary>
        /// Sets up everything that depends on being in the visual tree. The language handler is
        /// subscribed first, then the active preview is requested on a pool thread without waiting
        /// for it, then hot keys are registered and the host window's pluginContent margin is
        /// zeroed. The StudioModel handler is in place before devices start loading.
        /// </summary>
        private void MainControl_Loaded(object sender, RoutedEventArgs e)
        {
            UtilityFunctions.LanguageChange += new System.Action(UtilityFunctions_LanguageChanged);

            Task.Run(() => new LightingEffectsClient().SetPreviewForActivePac());

            this.AddHotKeys();

            // Depends on the hosting Window exposing an element named pluginContent.
            ContentControl pc = Window.GetWindow(this).FindName("pluginContent") as ContentControl;
            pc.Margin = new Thickness { Right = 0, Bottom = 0, Left = 0, Top = 0 };

            (this.effectList.DataContext as ChromaStudioVM).StudioModel.PropertyChanged += new PropertyChangedEventHandler(this.StudioModel_PropertyChanged);

            // LoadExistingDevices is async void: it returns at its first await, so the
            // subscriptions below are made while devices are still loading.
            this.LoadExistingDevices();

            ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.CollectionChanged += new NotifyCollectionChangedEventHandler(this.PlugedDevices_CollectionChanged);
            this.mainPluginDisplay.LoadChromaDeviceCompleted += new System.Action(this.MainPluginDisplay_LoadChromaDeviceCompleted);


            // Focus places keyboard input inside this control, which is where the command bindings
            // from AddHotKeys are routed.
            this.Focus();

            PreviewDelegate.Instance.OnSetPreviewEvent += new SetPreviewEvent(Instance_OnSetPreviewEvent);
            bw.DoWork += Bw_DoWork;
        }

        
        /// <summary>
        /// Runs on a BackgroundWorker thread, so the check and the save are queued onto the UI
        /// thread through tabCustomize's Dispatcher. The save happens only when at least one Chroma
        /// device is connected and the selected profile has not been committed.
        /// </summary>
        private void Bw_DoWork(object sender, DoWorkEventArgs e)
        {
            this.tabCustomize.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (((this.DataContext as ChromaStudioVM).ChromaConnectedDevices).Any() && this.DataContext != null &&
                    (this.DataContext as ChromaStudioVM).StudioModel != null && (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile != null &&
                    !(this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.IsCommitted)
                {
                    (this.DataContext as ChromaStudioVM).SaveLightingModel(true);
                }
            }));
        }

        /// <summary>
        /// Handles PreviewDelegate's preview event. It starts a task that blocks on
        /// Dispatcher.Invoke, so the check and the save run on the UI thread wherever the event was
        /// raised. It uses the same uncommitted-profile condition as Bw_DoWork and saves with
        /// SaveLightingModel(true).
        /// </summary>
        private void Instance_OnSetPreviewEvent()
        {
            Task.Factory.StartNew(() =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    if (((this.DataContext as ChromaStudioVM).ChromaConnectedDevices).Any() && this.DataContext != null &&
                        (this.DataContext as ChromaStudioVM).StudioModel != null && (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile != null &&
                        !(this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.IsCommitted)
                    {
                        (this.DataContext as ChromaStudioVM).SaveLightingModel(true);
                    }
                });
            });
        }

        /// <summary>
        /// Main Plugin Display Load Chroma Device Completed
        /// </summary>
        private async void MainPluginDisplay_LoadChromaDeviceCompleted()
        {
            // Handles mainPluginDisplay's LoadChromaDeviceCompleted. It runs the first-load step,
            // clears AddNewLightpac, then sets zoom and plugin layout. These are the same steps
            // LoadExistingDevices runs when no plugged device is region based. Because the method
            // is async void, exceptions are caught and logged here.
            try
            {
                await (this.effectList.DataContext as ChromaStudioVM).IsFirstLoad();
                ApplicationSetting.GetApplicationSettingInstance().AddNewLightpac = false;
                this.mainPluginDisplay?.SetDefaultZoomLevel();
                this.mainPluginDisplay?.RearrangePlugins();
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("Error while executing MainPluginDisplay_LoadChromaDeviceCompleted" + ex);
            }
        }

        /// <summary>
        /// Two client calls awaited in order: Chroma studio is enabled first, then the last-effect
        /// setting is applied.
        /// </summary>
        private async Task SetAdvanceMode()
        {
            await new LightingEffectsClient().SetEnableChromaStudio(true);
            await new LightingEffectsClient().SetLastEffect(true);
        }
        /// <summary>
        /// Selects the selector tool, then loads each plugged device one at a time, awaiting each
        /// load and hiding the device after it. For example, with two devices that are not region
        /// based, both are loaded and hidden in order, and the first-load, rearrange and
        /// AddNewLightpac steps run here. If any device is region based, those steps are skipped
        /// here. The devices are then displayed, zoomed and their effect devices set. Failures are
        /// logged.
        /// </summary>
        private async void LoadExistingDevices()
        {
            try
            {
                this.mainPluginDisplay.SelectSelectorTool();
                foreach (var item in ApplicationSetting.GetApplicationSettingInstance().PlugedDevices)
                {
                    await this.mainPluginDisplay.LoadDevice(item);
                    this.mainPluginDisplay.HideDevice();
                }

                if (!ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Any(p => DeviceHelper.GetDeviceInstance(p).IsRegionBased))
                {
                    await (this.effectList.DataContext as ChromaStudioVM).IsFirstLoad();
                    this.mainPluginDisplay?.RearrangePlugins();
                    ApplicationSetting.GetApplicationSettingInstance().AddNewLightpac = false;
                }
                RzLogger.WriteLine("LoadExistingDevices before RearrangePlugins");

                this.mainPluginDisplay?.DisplayDevice();
                this.mainPluginDisplay?.SetDefaultZoomLevel();
                this.mainPluginDisplay.SetEffectDevicesOnInitialLoad();
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("Error in LoadExistingDevices:" + ex);
            }
        }

        /// <summary>
        /// Follows the shared plugged-devices collection. Only the first item of an Add or Remove
        /// is used, and other actions such as Reset or Replace are ignored.
        /// </summary>
        private void PlugedDevices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                this.mainPluginDisplay.LoadDevice((Contract.Common.Device)e.NewItems[0]);
                this.mainPluginDisplay.SetDefaultZoomLevel();
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                this.mainPluginDisplay.RemoveDevice((Contract.Common.Device)e.OldItems[0]);
                this.mainPluginDisplay.SetDefaultZoomLevel();

                // When the last connected Chroma device is removed, the main tab menu is switched
                // to a PluginModel named SYNAPSE. Its type is the dictionary key whose value is 0,
                // while UpdatePluginHistory uses the key whose value is 1.
                if ((this.DataContext as ChromaStudioVM).ChromaConnectedDevices.Count() == 0)
                {
                    var window = Window.GetWindow(this);
                    if (null != window)
                    {
                        TabMenu tabMenu = window.FindName("MainTabMenu") as TabMenu;
                        TabMenuVM tabMenuVM = (TabMenuVM)tabMenu.DataContext;

                        tabMenuVM.CurentPlugin = new PluginModel { Name = "SYNAPSE", Type = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 0).Select(p => p.Key).FirstOrDefault() };
                    }
                }
            }
        }

        /// <summary>
        /// Runs when a new lighting profile is selected. The handler is removed before it is added,
        /// so a profile selected more than once never holds the handler twice. The new profile is
        /// marked committed, and the properties panel is cleared until an effect is chosen.
        /// </summary>
        private void StudioModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedLightingProfile" && (this.effectList.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile != null)
            {
                (this.effectList.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.PropertyChanged -= new PropertyChangedEventHandler(this.SelectedLightingProfile_PropertyChanged);
                (this.effectList.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.PropertyChanged += new PropertyChangedEventHandler(this.SelectedLightingProfile_PropertyChanged);
                (this.effectList.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.IsCommitted = true;
                this.effectPropertiesCtrl.Content = null;
            }
        }

        /// <summary>
        /// Reloads the properties panel whenever the selected profile's SelectedEffect changes. A
        /// null selection leaves the panel as it is.
        /// </summary>
        private void SelectedLightingProfile_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedEffect")
            {
                LightingEffects le = (this.effectList.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect;
                if (le != null)
                {
                    this.loadPropertiesPanel(le.EffectType);
                }
            }
        }       

        /// <summary>
        /// The effect list passes the chosen EffectType directly rather than going through the
        /// profile's SelectedEffect.
        /// </summary>
        private void EffectList_EffectChanged(object sender, EffectsList.SelectedEffectEventArgs e)
        {
            this.loadPropertiesPanel(e.Effect);
        }

        /// <summary>
        /// Puts a new properties control for the given effect type into effectPropertiesCtrl on
        /// every call. Only the Static case assigns effectPropertiesCtrl.DataContext; the other
        /// cases keep whatever DataContext it already has. The check that follows expects the
        /// profile to have a SelectedEffect.
        /// </summary>
        private void loadPropertiesPanel(EffectType objType)
        {
            switch (objType)
            {
                case EffectType.Static:

                    this.effectPropertiesCtrl.Content = new StaticEffectPropertiesControl();
                    this.effectPropertiesCtrl.DataContext = StudioVM;

                    break;
                case EffectType.Breathing:
                    this.effectPropertiesCtrl.Content = new BreathingEffectPropertiesControl();
                    break;
                case EffectType.Spectrum:
                    this.effectPropertiesCtrl.Content = new SpectrumPropertiesCtrl();
                    break;
                case EffectType.Reactive:
                    this.effectPropertiesCtrl.Content = new ReactiveEffectPropertiesControl();
                    break;
                case EffectType.Fire:
                    this.effectPropertiesCtrl.Content = new FireEffectPropertiesControl();
                    break;
                case EffectType.Wave:
                    this.effectPropertiesCtrl.Content = new WaveEffectPropertiesControl();
                    break;
                case EffectType.Ripple:
                    this.effectPropertiesCtrl.Content = new RippleEffectPropertiesControl();
                    break;
                case EffectType.Starlight:
                    this.effectPropertiesCtrl.Content = new StarlightPropertiesControl();
                    break;

                // A Group gets GroupPropertiesControl only when the selected effect is the main
                // group. A selected group that is not the main group leaves the previous content
                // in place, and no selection clears the panel.
                case EffectType.Group:

                    if ((this.effectList.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect != null)
                    {
                        if ((this.effectList.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.IsMainGroup)
                        {
                            this.effectPropertiesCtrl.Content = new GroupPropertiesControl();
                        }
                    }
                    else
                        this.effectPropertiesCtrl.Content = null;
                    break;
                default:
                    this.effectPropertiesCtrl.Content = null;
                    break;
            }

            // Runs once per effect change, only for an effect with no regions yet and only when a
            // panel was loaded. The mapping is applied to the canvas, and the profile stays
            // committed only if that left the effect with no regions. For example, if the mapping
            // gives the effect 3 regions, IsCommitted becomes false and the auto-save paths will
            // save.
            if (this.StudioVM.StudioModel.SelectedLightingProfile.SelectedEffect.RegionsList.Count == 0 && this.effectPropertiesCtrl.Content != null && StudioVM.StudioModel.SelectedLightingProfile.SelectedEffect.IsChangeEffect)
            {
                this.mainPluginDisplay.objEffectMapping.UpdateEffectOnSelectedPlugin(this.mainPluginDisplay.GetParentCanvas(), StudioVM);
                // If we find region in current selected effect
                this.StudioVM.StudioModel.SelectedLightingProfile.IsCommitted = this.StudioVM.StudioModel.SelectedLightingProfile.SelectedEffect.RegionsList.Any() ? false : true;

                // set up this flag back to false
                this.StudioVM.StudioModel.SelectedLightingProfile.SelectedEffect.IsChangeEffect = false;
            }
        }

        /// <summary>
        /// Loads default properties for the selected effect from Chroma_&lt;Type&gt;_Default.xml
        /// under the UI settings path. Ripple, Starlight and Wave are read into a _Serializable
        /// type and converted with Mapping. The Static case writes through effectList.DataContext,
        /// the others through this.DataContext. Types not listed, such as Group, leave Properties
        /// unchanged, and a missing file throws from StreamReader without being caught here.
        /// </summary>
        private void InitializePropertiesModel(EffectType objType)
        {
            switch (objType)
            {
                case EffectType.Static:
                    XmlSerializer xmls = new XmlSerializer(typeof(StaticEffectProperties));
                    StreamReader file = new StreamReader(UtilityFunctions.GetUISettingsPath() + @"\Chroma_Static_Default.xml");

                    StaticEffectProperties m1 = new StaticEffectProperties();
                    m1 = (StaticEffectProperties)xmls.Deserialize(file);
                    (this.effectList.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties = m1;

                    break;
                case EffectType.Breathing:

                    XmlSerializer xmlb = new XmlSerializer(typeof(BreathingEffectProperties));
                    StreamReader fileb = new StreamReader(UtilityFunctions.GetUISettingsPath() + @"\Chroma_Breathing_Default.xml");

                    BreathingEffectProperties m2 = new BreathingEffectProperties();
                    m2 = (BreathingEffectProperties)xmlb.Deserialize(fileb);
                    (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties = m2;

                    break;
                case EffectType.Fire:

                    XmlSerializer xmlf = new XmlSerializer(typeof(FireEffectProperties));
                    StreamReader filef = new StreamReader(UtilityFunctions.GetUISettingsPath() + @"\Chroma_Fire_Default.xml");

                    FireEffectProperties m3 = new FireEffectProperties();
                    m3 = (FireEffectProperties)xmlf.Deserialize(filef);
                    (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties = m3;
                    break;
                case EffectType.Reactive:
                    XmlSerializer xmlr = new XmlSerializer(typeof(ReactiveEffectProperties));
                    StreamReader filer = new StreamReader(UtilityFunctions.GetUISettingsPath() + @"\Chroma_Reactive_Default.xml");

                    ReactiveEffectProperties m4 = new ReactiveEffectProperties();
                    m4 = (ReactiveEffectProperties)xmlr.Deserialize(filer);
                    (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties = m4;

                    break;
                case EffectType.Ripple:
                    XmlSerializer xmlrip = new XmlSerializer(typeof(RippleEffectProperties_Serializable));
                    StreamReader filerip = new StreamReader(UtilityFunctions.GetUISettingsPath() + @"\Chroma_Ripple_Default.xml");

                    RippleEffectProperties_Serializable m7 = new RippleEffectProperties_Serializable();
                    m7 = (RippleEffectProperties_Serializable)xmlrip.Deserialize(filerip);

                    RippleEffectProperties m5 = new RippleEffectProperties();
                    m5.Mapping(m7);
                    (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties = m5;
                    break;
                case EffectType.Spectrum:
                    XmlSerializer xmlspectrum = new XmlSerializer(typeof(SpectrumEffectProperties));
                    StreamReader filespectrum = new StreamReader(UtilityFunctions.GetUISettingsPath() + @"\Chroma_Spectrum_Default.xml");

                    SpectrumEffectProperties m6 = new SpectrumEffectProperties();
                    m6 = (SpectrumEffectProperties)xmlspectrum.Deserialize(filespectrum);
                    (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties = m6;
                    break;

                case EffectType.Starlight:
                    XmlSerializer xmlstarlight = new XmlSerializer(typeof(StarlightEffectProperties_Serializable));
                    StreamReader filestarlight = new StreamReader(UtilityFunctions.GetUISettingsPath() + @"\Chroma_Starlight_Default.xml");

                    StarlightEffectProperties_Serializable m8 = new StarlightEffectProperties_Serializable();
                    m8 = (StarlightEffectProperties_Serializable)xmlstarlight.Deserialize(filestarlight);

                    StarlightEffectProperties m9 = new StarlightEffectProperties();
                    m9.Mapping(m8);
                    (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties = m9;
                    break;

                case EffectType.Wave:
                    XmlSerializer xmlWave = new XmlSerializer(typeof(WaveEffectPoperties_Serializable));
                    StreamReader fileWave = new StreamReader(UtilityFunctions.GetUISettingsPath() + @"\Chroma_Wave_Default.xml");

                    WaveEffectPoperties_Serializable m10 = new WaveEffectPoperties_Serializable();
                    m10 = (WaveEffectPoperties_Serializable)xmlWave.Deserialize(fileWave);

                    WaveEffectProperties m11 = new WaveEffectProperties();
                    m11.Mapping(m10);
                    (this.DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.Properties = m11;
                    break;
            }

        }

        /// <summary>
        /// SelectionChanged bubbles up from selectors nested in the tab content, so the Source
        /// check limits handling to the TabControl itself. When no mouse press is pending, the
        /// change is recorded in history. Selecting STUDIO after APPS rebuilds the plugin, while
        /// selecting APPS only clears isFirstLoad.
        /// </summary>
        private void tbPluginSubMenu_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.Source is TabControl)
            {
                if (!selectedTabIndexInitialized)
                {
                    if (this.IsMouseDown == false)
                    {
                        if (this.IsMouseUp == false)
                        {
                            TabItem ti = this.tbPluginSubMenu.Items[0] as TabItem;
                            this.updateTabStyle(ti, false);
                        }
                        this.UpdatePluginHistory();
                        var item = ((TabControl)sender).SelectedItem;
                        TabItem clickedItem = (TabItem)item;
                        this.updateTabStyle(clickedItem, false);

                        this.isMouseUp = true;

                        // Initialize plugins if the first tab is selected upon plugin launch
                        if (false == this.isFirstLoad && ((Label)clickedItem.Header).Content.ToString() == "STUDIO")
                        {
                            Window window = Window.GetWindow(this);
                            if (null != window)
                            {
                                ContentControl pluginContent = (ContentControl)window.FindName("pluginContent");

                                // Loads the plugin again from the base directory and replaces the
                                // window's pluginContent with its UI. The StudioModel handler is
                                // then re-attached and devices are reloaded for the new content.
                                RzConfiguratorHost configuratorHost = new RzConfiguratorHost();
                                configuratorHost.Initialize(UtilityFunctions.GetBaseDirectoryPath());
                                IRzConfiguratorPlugin plugin = configuratorHost.GetPlugin(Constants.IXTELIN_CHROMA_MODULE);

                                this.isFirstLoad = true;
                                if (null != plugin)
                                {
                                    pluginContent.Content = plugin.GetUiContent();
                                    (this.effectList.DataContext as ChromaStudioVM).StudioModel.PropertyChanged += new PropertyChangedEventHandler(this.StudioModel_PropertyChanged);
                                    this.LoadExistingDevices();
                                }
                            }
                            return;
                        }
                        else if (((Label)clickedItem.Header).Content.ToString() == "APPS")
                        {
                            this.isFirstLoad = false;
                            return;
                        }
                    }
                    else
                    {
                        // A mouse press is still pending, so the selection is rolled back to the
                        // current history entry's index. The real change arrives from
                        // TabItem_MouseLeftButtonUp after isMouseDown has been cleared.
                        e.Handled = false;
                        if (UserNavigationHistory.GetInstance().UserNavigation.Count > 0)
                        {
                            this.tbPluginSubMenu.SelectedIndex = UserNavigationHistory.GetInstance().UserNavigation.Where(p => p.IsCurrent.Equals(true)).FirstOrDefault().SubMenuItemIndex;
                        }
                    }
                }
            }
        }

        #region Shortcuts
        /// <summary>
        /// Each shortcut is a new RoutedCommand whose key gestures are bound in this control's
        /// CommandBindings, so the keys only act while focus is inside it. Some commands have two
        /// gestures: Ctrl+S and Escape both select the selector tool, and digit zooms accept the
        /// main row or the numpad. Redo is reached through two commands, Ctrl+Y and Ctrl+Shift+Z.
        /// </summary>
        private void AddHotKeys()
        {

            //========================================CTRL=============================================
            RoutedCommand lRenameEffect = new RoutedCommand();
            lRenameEffect.InputGestures.Add(new KeyGesture(Key.R, ModifierKeys.Control));
            CommandBindings.Add(new CommandBinding(lRenameEffect, this.RenameEventHandler));

            RoutedCommand lDuplicateEffect = new RoutedCommand();
            lDuplicateEffect.InputGestures.Add(new KeyGesture(Key.D, ModifierKeys.Control));
            CommandBindings.Add(new CommandBinding(lDuplicateEffect, this.DuplicateEventHandler));

            RoutedCommand lMoveToolShortcut = new RoutedCommand();
            lMoveToolShortcut.InputGestures.Add(new KeyGesture(Key.M, ModifierKeys.Control));
            CommandBindings.Add(new CommandBinding(lMoveToolShortcut, this.MoveToolShortcutEventHandler));

            RoutedCommand lSelectorToolShortcut = new RoutedCommand();
            lSelectorToolShortcut.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Control));
            lSelectorToolShortcut.InputGestures.Add(new KeyGesture(Key.Escape));
            CommandBindings.Add(new CommandBinding(lSelectorToolShortcut, this.SelectorToolShortcutEventHandler));

            RoutedCommand lPenToolShortcut = new RoutedCommand();
            lPenToolShortcut.InputGestures.Add(new KeyGesture(Key.P, ModifierKeys.Control));
            CommandBindings.Add(new CommandBinding(lPenToolShortcut, this.PenToolShortcutEventHandler));

            RoutedCommand lPaintBucketToolShortcut = new RoutedCommand();
            lPaintBucketToolShortcut.InputGestures.Add(new KeyGesture(Key.B, ModifierKeys.Control));
            CommandBindings.Add(new CommandBinding(lPaintBucketToolShortcut, this.PaintBucketToolShortcutEventHandler));

            RoutedCommand lUndoShortcut = new RoutedCommand();
            lUndoShortcut.InputGestures.Add(new KeyGesture(Key.Z, ModifierKeys.Control));
            CommandBindings.Add(new CommandBinding(lUndoShortcut, this.UndoShortcutEventHandler));

            RoutedCommand lRedoShortcut = new RoutedCommand();
            lRedoShortcut.InputGestures.Add(new KeyGesture(Key.Y, ModifierKeys.Control));
            CommandBindings.Add(new CommandBinding(lRedoShortcut, this.RedoShortcutEventHandler));

            RoutedCommand lRedoShortcut1 = new RoutedCommand();
            lRedoShortcut1.InputGestures.Add(new KeyGesture(Key.Z, ModifierKeys.Control | ModifierKeys.Shift));
            CommandBindings.Add(new CommandBinding(lRedoShortcut1, this.RedoShortcutEventHandler));

            RoutedCommand lZoomHundredShortcut = new RoutedCommand();
            lZoomHundredShortcut.InputGestures.Add(new KeyGesture(Key.D1, ModifierKeys.Control));
            lZoomHundredShortcut.InputGestures.Add(new KeyGesture(Key.NumPad1, ModifierKeys.Control));
            CommandBindings.Add(new CommandBinding(lZoomHundredShortcut, this.ZoomHundredShortcutEventHandler));

            RoutedCommand lZoomTwoHundredShortcut = new RoutedCommand();
            lZoomTwoHundredShortcut.InputGestures.Add(new KeyGesture(Key.D2, ModifierKeys.Control));
            lZoomTwoHundredShortcut.InputGestures.Add(new KeyGesture(Key.NumPad2, ModifierKeys.Control));
            CommandBindings.Add(new CommandBinding(lZoomTwoHundredShortcut, this.ZoomTwoHundredShortcutEventHandler));


            RoutedCommand lZoomThreeHundredShortcut = new RoutedCommand();
            lZoomThreeHundredShortcut.InputGestures.Add(new KeyGesture(Key.D3, ModifierKeys.Control));
            lZoomThreeHundredShortcut.InputGestures.Add(new KeyGesture(Key.NumPad3, ModifierKeys.Control));
            CommandBindings.Add(new CommandBinding(lZoomThreeHundredShortcut, this.ZoomThreeHundredShortcutEventHandler));

            RoutedCommand lZoomFourHundredShortcut = new RoutedCommand();
            lZoomFourHundredShortcut.InputGestures.Add(new KeyGesture(Key.D4, ModifierKeys.Control));
            lZoomFourHundredShortcut.InputGestures.Add(new KeyGesture(Key.NumPad4, ModifierKeys.Control));
            CommandBindings.Add(new CommandBinding(lZoomFourHundredShortcut, this.ZoomFourHundredShortcutEventHandler));

            RoutedCommand lZoomFitAllShortcut = new RoutedCommand();
            lZoomFitAllShortcut.InputGestures.Add(new KeyGesture(Key.D0, ModifierKeys.Control));
            lZoomFitAllShortcut.InputGestures.Add(new KeyGesture(Key.NumPad0, ModifierKeys.Control));
            CommandBindings.Add(new CommandBinding(lZoomFitAllShortcut, this.ZoomFitAllShortcutEventHandler));

            // Key.Add and Key.Subtract are the numpad plus and minus keys, with no modifier.
            RoutedCommand lZoomInShortcut = new RoutedCommand();
            lZoomInShortcut.InputGestures.Add(new KeyGesture(Key.Add));
            CommandBindings.Add(new CommandBinding(lZoomInShortcut, this.ZoomInShortcutEventHandler));

            RoutedCommand lZoomOutShortcut = new RoutedCommand();
            lZoomOutShortcut.InputGestures.Add(new KeyGesture(Key.Subtract));
            CommandBindings.Add(new CommandBinding(lZoomOutShortcut, this.ZoomOutShortcutEventHandler));

            RoutedCommand lCopyShortcut = new RoutedCommand();
            lCopyShortcut.InputGestures.Add(new KeyGesture(Key.C, ModifierKeys.Control));
            CommandBindings.Add(new CommandBinding(lCopyShortcut, this.CopyShortcutEventHandler));

            RoutedCommand lPasteShortcut = new RoutedCommand();
            lPasteShortcut.InputGestures.Add(new KeyGesture(Key.V, ModifierKeys.Control));
            CommandBindings.Add(new CommandBinding(lPasteShortcut, this.PasteShortcutEventHandler));

            RoutedCommand lScrollHorizontalLeftShortcut = new RoutedCommand();
            lScrollHorizontalLeftShortcut.InputGestures.Add(new KeyGesture(Key.PageUp, ModifierKeys.Shift));
            CommandBindings.Add(new CommandBinding(lScrollHorizontalLeftShortcut, this.ScrollHorizontalLeftEventHandler));

            RoutedCommand lScrollHorizontalRightShortcut = new RoutedCommand();
            lScrollHorizontalRightShortcut.InputGestures.Add(new KeyGesture(Key.PageDown, ModifierKeys.Shift));
            CommandBindings.Add(new CommandBinding(lScrollHorizontalRightShortcut, this.ScrollHorizontalRightEventHandler));

            // The Shift variants of copy and paste act on multiple effects, while plain Ctrl+C and
            // Ctrl+V act on a single effect.
            RoutedCommand lDeepCopy = new RoutedCommand();
            lDeepCopy.InputGestures.Add(new KeyGesture(Key.C, ModifierKeys.Control | ModifierKeys.Shift));
            CommandBindings.Add(new CommandBinding(lDeepCopy, DeepCopyShortcutEventHandler));

            RoutedCommand lDeepPaste = new RoutedCommand();
            lDeepPaste.InputGestures.Add(new KeyGesture(Key.V, ModifierKeys.Control | ModifierKeys.Shift));
            CommandBindings.Add(new CommandBinding(lDeepPaste, DeepPasteShortcutEventHandler));

            RoutedCommand lRefresh = new RoutedCommand();
            lRefresh.InputGestures.Add(new KeyGesture(Key.F5));
            CommandBindings.Add(new CommandBinding(lRefresh, this.RefreshShortcutEventHandler));
        }

        /// <summary>
        /// F5 asks the display to refresh its Chroma devices. Like the other display shortcuts, it
        /// does nothing while mainPluginDisplay is null.
        /// </summary>
        private void RefreshShortcutEventHandler(object sender, RoutedEventArgs e)
        {
            if (this.mainPluginDisplay != null)
            {
                this.mainPluginDisplay.RefreshChromaDevices();
            }
        }
        private void DeepCopyShortcutEventHandler(object sender, RoutedEventArgs e)
        {
            if (this.mainPluginDisplay != null)
            {
                this.mainPluginDisplay.CopyMultipleEffects();
            }
        }

        private void DeepPasteShortcutEventHandler(object sender, RoutedEventArgs e)
        {
            if (this.mainPluginDisplay != null)
            {
                this.mainPluginDisplay.PasteMultipleEffects();
            }
        }

        /// <summary>
        /// Shift+PageUp scrolls the display 120 units left; the right handler uses +120.
        /// </summary>
        private void ScrollHorizontalLeftEventHandler(object sender, RoutedEventArgs e)
        {
            if (this.mainPluginDisplay != null)
            {
                double ScrollHorizondalDistance = -120;
                this.mainPluginDisplay.ScrollHorizontal(ScrollHorizondalDistance);
            }
        }

        private void ScrollHorizontalRightEventHandler(object sender, RoutedEventArgs e)
        {
            if (this.mainPluginDisplay != null)
            {
                double ScrollHorizondalDistance = 120;
                this.mainPluginDisplay.ScrollHorizontal(ScrollHorizondalDistance);
            }
        }


        private void CopyShortcutEventHandler(object sender, RoutedEventArgs e)
        {
            if (this.mainPluginDisplay != null)
            {
                this.mainPluginDisplay.CopySingleEffect();
            }
        }

        private void PasteShortcutEventHandler(object sender, RoutedEventArgs e)
        {
            if (this.mainPluginDisplay != null)
            {
                this.mainPluginDisplay.PasteSingleEffect();
            }
        }

        /// <summary>
        /// The display computes the next zoom level above the current one, and that level is then
        /// applied.
        /// </summary>
        private void ZoomInShortcutEventHandler(object sender, RoutedEventArgs e)
        {
            if (this.mainPluginDisplay != null)
            {
                int zoomLevel = this.mainPluginDisplay.GetNewZoomLevel(true);
                this.mainPluginDisplay.ChangeZoomLevel(zoomLevel);
            }
        }

        private void ZoomOutShortcutEventHandler(object sender, RoutedEventArgs e)
        {
            if (this.mainPluginDisplay != null)
            {
                int zoomLevel = this.mainPluginDisplay.GetNewZoomLevel(false);
                this.mainPluginDisplay.ChangeZoomLevel(zoomLevel);
            }
        }

        /// <summary>
        /// Zoom level 0 is sent for fit-all, while the fixed-zoom shortcuts send 100 to 400.
        /// </summary>
        private void ZoomFitAllShortcutEventHandler(object sender, RoutedEventArgs e)
        {
            if (this.mainPluginDisplay != null)
            {
                this.mainPluginDisplay.ChangeZoomLevel(0);
            }
        }

        private void ZoomHundredShortcutEventHandler(object sender, RoutedEventArgs e)
        {
            if (this.mainPluginDisplay != null)
            {
                this.mainPluginDisplay.ChangeZoomLevel(100);
            }
        }

        private void ZoomTwoHundredShortcutEventHandler(object sender, RoutedEventArgs e)
        {
            if (this.mainPluginDisplay != null)
            {
                this.mainPluginDisplay.ChangeZoomLevel(200);
            }
        }

        private void ZoomThreeHundredShortcutEventHandler(object sender, RoutedEventArgs e)
        {
            if (this.mainPluginDisplay != null)
            {
                this.mainPluginDisplay.ChangeZoomLevel(300);
            }
        }

        private void ZoomFourHundredShortcutEventHandler(object sender, RoutedEventArgs e)
        {
            if (this.mainPluginDisplay != null)
            {
                this.mainPluginDisplay.ChangeZoomLevel(400);
            }
        }

        private void UndoShortcutEventHandler(object sender, RoutedEventArgs e)
        {
            if (this.mainPluginDisplay != null)
            {
                this.mainPluginDisplay.Undo();
            }
        }

        private void RedoShortcutEventHandler(object sender, RoutedEventArgs e)
        {
            if (this.mainPluginDisplay != null)
            {
                this.mainPluginDisplay.Redo();
            }
        }

        /// <summary>
        /// Starts renaming the selected effect in the list. Unlike the display shortcuts, it has no
        /// null guard and expects a selected profile and effect.
        /// </summary>
        private void RenameEventHandler(object sender, ExecutedRoutedEventArgs e)
        {
            effectList.EnableRename(StudioVM.StudioModel.SelectedLightingProfile.SelectedEffect);
        }

        /// <summary>
        /// Duplicates the selected effect through the effect list. It expects a selected profile
        /// and effect, in the same way as rename.
        /// </summary>
        private void DuplicateEventHandler(object sender, RoutedEventArgs e)
        {
            effectList.DuplicateEffectExtern(StudioVM.StudioModel.SelectedLightingProfile.SelectedEffect);
        }
        private void MoveToolShortcutEventHandler(object sender, RoutedEventArgs e)
        {
            if (this.mainPluginDisplay != null)
            {
                this.mainPluginDisplay.SelectMoveTool();
            }
        }

        private void SelectorToolShortcutEventHandler(object sender, RoutedEventArgs e)
        {
            if (this.mainPluginDisplay != null)
            {
                this.mainPluginDisplay.SelectSelectorTool();
            }
        }

        private void PenToolShortcutEventHandler(object sender, RoutedEventArgs e)
        {
            if (this.mainPluginDisplay != null)
            {
                this.mainPluginDisplay.SelectPenTool();
            }
        }

        private void PaintBucketToolShortcutEventHandler(object sender, RoutedEventArgs e)
        {
            if (this.mainPluginDisplay != null)
            {
                this.mainPluginDisplay.SelectPaintBucketTool();
            }
        }

        #endregion
        #region CommonNavigationalPropertiesInterface Members

        public PluginModel PluginModelObject { get; set; }


        /// <summary>
        /// Not used in Chroma studio
        /// </summary>
        public string SelectedGrid
        {
            set
            {

            }
        }

        /// <summary>
        /// Exposes the same flag used by the tab mouse handlers, so outside navigation code can
        /// affect how SelectionChanged treats the next change.
        /// </summary>
        public bool IsMouseDown
        {
            get { return this.isMouseDown; }
            set
            {
                this.isMouseDown = value;
            }
        }

        public bool IsMouseUp
        {
            get { return this.isMouseUp; }
            set
            {
                this.isMouseUp = value;
            }
        }

        /// <summary>
        /// Setting the index raises tbPluginSubMenu_SelectionChanged, so the change goes through
        /// the same flag checks as a click.
        /// </summary>
        public int SelectedTab
        {
            set
            {
                this.tbPluginSubMenu.SelectedIndex = value;
            }
        }

        /// <summary>
        /// Lets navigation code mark the next history update; UpdatePluginHistory reads it and then
        /// resets it to -1.
        /// </summary>
        public int IsBackForward
        {
            get { return this.isBackForward; }
            set
            {
                this.isBackForward = value;
            }
        }

        public bool IsFirstRun { get; set; }


        #endregion

        #region Dynamic Menu Settings
        public DeviceInfo Opened_from
        {
            get { return this.opened_from; }
            set { this.opened_from = value; }
        }

        #endregion                
        #region Tab item events
        /// <summary>
        /// Completes a tab click only if the press began on a tab. isMouseDown is cleared before
        /// the selection is set, so SelectionChanged records the change instead of rolling it back.
        /// </summary>
        private void TabItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.isMouseDown && sender is TabItem)
            {
                this.isMouseDown = false;
                this.isMouseUp = true;

                TabItem selectedTab = (TabItem)sender;
                this.updateTabStyle(selectedTab, false);
                ((TabItem)sender).IsSelected = true;
                this.tbPluginSubMenu.SelectedItem = (TabItem)sender;
            }
        }


        /// <summary>
        /// The sender is cast to Label, so this handler expects to be attached to a tab's header
        /// label. The hovered label is shown in opaque white.
        /// </summary>
        private void TabItem_MouseEnter(object sender, MouseEventArgs e)
        {
            Control c = (Label)sender;
            if (c != null)
            {
                c.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
            }
        }

        /// <summary>
        /// Dims the label to a partly transparent white on leave, unless its text matches the
        /// selected tab's header, so the selected tab stays highlighted.
        /// </summary>
        private void TabItem_MouseLeave(object sender, MouseEventArgs e)
        {
            var label = (Label)((TabItem)this.tbPluginSubMenu.SelectedItem).Header;
            Label labelNow = (Label)sender;
            if (labelNow.Content.ToString() != label.Content.ToString())
            {
                Control c = labelNow;
                if (c != null)
                {
                    c.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#4CFFFFFF"));
                }
            }
        }

        /// <summary>
        /// Marks a pending press. TabItem_MouseLeftButtonUp consumes it, and SelectionChanged rolls
        /// back any change raised while it is set.
        /// </summary>
        private void TabItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.isMouseDown = true;
        }

        #endregion 
        #region Other Studio Events

        /// <summary>
        /// After something is dropped on the display, the effect list refreshes its opacity and
        /// which effects are enabled.
        /// </summary>
        private void mainPluginDisplay_Drop(object sender, DragEventArgs e)
        {
            this.effectList.SetOpacity();
            this.effectList.EnableDisableSupportedEffects();
        }

        #endregion

        #region Binding Events
        /// <summary>
        /// Queues SaveLightingModel(false) on the dispatcher instead of running it inside the click
        /// handler. The auto-save paths call it with true.
        /// </summary>
        private void btnSaveLightPac_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                (this.DataContext as ChromaStudioVM).SaveLightingModel(false);
            }));
        }
        #endregion
    }
}
