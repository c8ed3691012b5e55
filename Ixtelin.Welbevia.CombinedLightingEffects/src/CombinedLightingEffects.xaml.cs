/*
 * Hosts a lighting page that switches between a quick-effects view in contentGrid and an advanced
 * view. The advanced view shows stkChromaStudio, or stkInstallChromaStudio when no optional module
 * has "chroma" in its name. OnLoad or OnLoadOverloaded places an effect control in contentGrid and
 * starts LoadUI, which reads the light pacs, the stored advanced setting and the active pac
 * through LightingEffectsClient and applies them to LightPacsCmb and tglLightingButton. User
 * changes to the combo box or toggle are written back through the client, while pac switches
 * raised by DeviceEventsClient only update the combo box. The shared flags isFirstLoad and
 * _isCallFromSignalR decide which SelectionChanged events reach LightingEffectsClient.Set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Ixtelin.Welbevia.LightingEffects;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Common;
using System.Windows.Interop;
using Contract.Common;
using System.Windows.Threading;
using Contract.LightingEffectsLib;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.DynamicTabMenuControl;
using Ixtelin.Welbevia.ViewModel;

namespace Ixtelin.Welbevia.CombinedLightingEffects
{
    /// <summary>
    /// Interaction logic for CombinedLightingEffects.xaml
    /// </summary>
    public partial class CombinedLightingEffects : UserControl
    {
        #region Variables
        /// <summary>
        /// Set on Loaded and used on Unloaded to detach _client_OnLightPacSwitched, so each
        /// load/unload pair adds and removes one subscription.
        /// </summary>
        private DeviceEventsClient _client = null;
        /// <summary>
        /// True only while code (not the user) sets LightPacsCmb.SelectedIndex;
        /// LightPacsCmb_SelectionChanged returns early while it is set, so a pac switch that came
        /// in from the event source is not sent back through LightingEffectsClient.Set.
        /// </summary>
        private bool _isCallFromSignalR = false;
        #endregion
        /// <summary>
        /// Recomputed in LoadUI and ToggleButton_Click from the optional installed modules; decides
        /// whether the advanced view shows stkChromaStudio or stkInstallChromaStudio.
        /// </summary>
        private bool _isChromaInstalled = false;
        /// <summary>
        /// Last list returned by LoadLightPacs; it is both the combo box ItemsSource and the list
        /// searched by Guid to turn a pac into a SelectedIndex.
        /// </summary>
        private List<Contract.LightingEffectsLib.LightingEffects> lightpacs = null;
        /// <summary>
        /// Holds the two header keys; listEffects_SelectionChanged treats "QuickEffectsHeader" as
        /// the quick view and any other item as the advanced view.
        /// </summary>
        private List<String> EffectsList { get; set; }
        #region Constructor
        public CombinedLightingEffects()
        {
            EffectsList = new List<String>();
            EffectsList.Add("QuickEffectsHeader");
            EffectsList.Add("ChromaEffectsHeader");

            InitializeComponent();
            this.Loaded += CombinedLightingEffects_Loaded;
            this.Unloaded += CombinedLightingEffectsCtl_Unloaded;

            
        }

        #endregion

        #region Functions

        /// <summary>
        /// Reset to true by both OnLoad variants so the next SelectionChanged, which comes from
        /// LoadUI filling or selecting in the combo box, is swallowed instead of being sent as a
        /// user choice.
        /// </summary>
        private bool isFirstLoad = true;

        public void UtilityFunctions_LanguageChanged()
        {
            // The `is` test already rejects null; the else branch only runs for content that is
            // exactly LightingEffectsCtl and is not an ILightingEffectControl, and any other
            // content is left untouched.
            if (contentGrid.Content != null && contentGrid.Content is ILightingEffectControl)
            {
                (contentGrid.Content as ILightingEffectControl).OnLoad();
            }
            else if (contentGrid.Content != null &&
                contentGrid.Content.GetType() == typeof(Ixtelin.Welbevia.LightingEffects.LightingEffectsCtl))
            {
                (contentGrid.Content as Ixtelin.Welbevia.LightingEffects.LightingEffectsCtl).OnLoad();
            }

        }

        private void LoadLanguageUpdate()
        {
        }

        void IsSyncEffectEnabled()
        {
        }

        /// <summary>
        /// Closing the page while the tutorial popup is visible counts as dismissing it: the flag
        /// is cleared and persisted, so the Loaded handler will not show it again.
        /// </summary>
        private void CombinedLightingEffectsCtl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (popUpIxtelinHypershiftLighting.Visibility == Visibility.Visible)
            {
                popUpIxtelinHypershiftLighting.Visibility = Visibility.Hidden;
                animationIxtelinHypershift.Visibility = Visibility.Hidden;
                ApplicationSetting.GetApplicationSettingInstance().IsAdvanceLightingTutorial = false;
                UtilityFunctions.UpdateSetting();
            }

            if (_client != null)
            {
                _client.OnLightPacSwitched -= _client_OnLightPacSwitched;
            }

        }

        /// <summary>
        /// Runs when DeviceEventsClient reports a pac switch. It reloads the UI and then moves the
        /// combo box selection to the switched pac without re-sending it.
        /// </summary>
        private async void _client_OnLightPacSwitched(Guid pac)
        {
            LoadUI();

            if (lightpacs != null && lightpacs.Any())
            {
                // Maps the pac Guid to its position, e.g. a three-item list whose second item
                // matches gives 1; no match gives -1, which clears the combo box selection.
                int index = lightpacs.FindIndex(x => x.Guid.Equals(pac));
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The guard brackets only the SelectedIndex assignment, which raises
                    // SelectionChanged synchronously, so the handler sees it as true and skips
                    // LightingEffectsClient.Set.
                    _isCallFromSignalR = true;
                    // The stored selection is updated here directly, because the guarded
                    // SelectionChanged handler will not do it.
                    ApplicationSetting.GetApplicationSettingInstance().SelectedLightingPac = pac;
                    LightPacsCmb.SelectedIndex = index;
                    _isCallFromSignalR = false;
                }));
            }
        }




        /// <summary>
        /// Reads the lighting state through three awaited client calls and then updates the
        /// controls in order: first ItemsSource, then the active selection, then the toggle and the
        /// panel visibility.
        /// </summary>
        private async void LoadUI()
        {
            // Case-insensitive match: any module whose lowercased name contains "chroma" counts as
            // installed.
            _isChromaInstalled = ApplicationSetting._instance.OptionalInstalledModules.Any(x => x.Name.ToLower().Contains("chroma"));
            LightingEffectsClient lightingClient = new LightingEffectsClient();
            lightpacs = await lightingClient.LoadLightPacs();
            var isChromaEnabled = await lightingClient.GetChromaStudioSetting();
            var activeLightPac = await lightingClient.GetActiveLightPac();
            bool value = false;


            // Invoke runs the block on the control's dispatcher and waits for it, so the combo box
            // already has its items before SelectedIndex is set below; an empty list hides the
            // combo box.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (lightpacs != null)
                {
                    LightPacsCmb.ItemsSource = lightpacs;
                    LightPacsCmb.Visibility = lightpacs.Any() ? Visibility.Visible : Visibility.Collapsed;
                }
            }));

            if (lightpacs != null && lightpacs.Any() && activeLightPac != null)
            {
                // FindIndex returns -1 when the active pac is not in the list, and setting
                // SelectedIndex to -1 leaves nothing selected.
                var index = lightpacs.FindIndex(x => x.Guid.Equals(activeLightPac.Guid));
                _isCallFromSignalR = true;
                this.Dispatcher.Invoke(new Action(() =>
                {
                    LightPacsCmb.SelectedIndex = index;
                }));

                _isCallFromSignalR = false;
            }

            this.Dispatcher.Invoke(new Action(() =>
            {
                // Only reflects the stored setting on the toggle. Setting IsChecked from code does
                // not raise Click, so ToggleButton_Click does not write the value back here.
                this.tglLightingButton.IsChecked = Convert.ToBoolean(isChromaEnabled);
                // IsChecked is a nullable bool; Convert.ToBoolean maps null to false, so an
                // indeterminate toggle shows the quick view.
                if (!Convert.ToBoolean(this.tglLightingButton.IsChecked))
                {
                    contentGrid.Visibility = Visibility.Visible;
                    txtQuickEffectDetails.Visibility = Visibility.Visible;
                    txtAdvancedEffectDetails.Visibility = Visibility.Collapsed;
                    stkChromaStudio.Visibility = Visibility.Collapsed;
                    stkInstallChromaStudio.Visibility = Visibility.Collapsed;
                }
                else
                {
                    contentGrid.Visibility = Visibility.Collapsed;
                    if (_isChromaInstalled)
                    {
                        stkChromaStudio.Visibility = Visibility.Visible;
                        txtAdvancedEffectDetails.Visibility = Visibility.Visible;
                        stkInstallChromaStudio.Visibility = Visibility.Collapsed;
                        txtQuickEffectDetails.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        txtAdvancedEffectDetailsInstall.Visibility = Visibility.Visible;
                        stkChromaStudio.Visibility = Visibility.Collapsed;
                        stkInstallChromaStudio.Visibility = Visibility.Visible;
                        txtQuickEffectDetails.Visibility = Visibility.Collapsed;
                    }

                    // The chained assignment enables both the pac combo box and the studio button
                    // whenever the advanced view is chosen.
                    LightPacsCmb.IsEnabled = btnChromaStudio.IsEnabled = true;
                    value = true;
                    RefreshConnectedChromaDevices();
                }
            }));

        }

        /// <summary>
        /// Shows the tutorial popup when the stored flag asks for it and subscribes to pac-switch
        /// events. Failures are logged with the current device name instead of being rethrown from
        /// this async void handler.
        /// </summary>
        private async void CombinedLightingEffects_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadLanguageUpdate();

                if (ApplicationSetting.GetApplicationSettingInstance().IsAdvanceLightingTutorial)
                {
                    popUpIxtelinHypershiftLighting.Visibility = Visibility.Visible;
                    animationIxtelinHypershift.Visibility = Visibility.Visible;
                }

                _client = DeviceEventsClient.getInstance();
                _client.OnLightPacSwitched += _client_OnLightPacSwitched;

                if (e != null)
                {
                    // Marks the routed Loaded event handled so it does not continue to bubble.
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name +
                   Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// The effect control is created and placed in contentGrid inside Invoke so the element is
        /// built on the UI thread; its OnLoad is then called from the caller's context.
        /// </summary>
        public async Task OnLoad()
        {
            isFirstLoad = true;

            LoadUI();

            LightingEffectsCtl control = null;

            this.Dispatcher.Invoke(new Action(() =>
            {
                control = new LightingEffectsCtl();
                this.contentGrid.Content = control;
            }));


            if (control != null)
            {
                control.OnLoad();
            }
        }

        /// <summary>
        /// Load the control using the control in param
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public async Task OnLoadOverloaded(ILightingEffectControl control)
        {
            isFirstLoad = true;

            LoadUI();

            if (control != null)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.contentGrid.Content = control;
                }));
                control.OnLoad();
            }

        }

        /// <summary>
        /// Refresh failures are logged with the stack trace only, not the exception message.
        /// </summary>
        private void PlugedDevices_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            IsSyncEffectEnabled();
            try
            {
                RefreshConnectedChromaDevices();
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs(String.Format("Device Name: {0} {1} Exception: {2}{3}",
                    ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name,
                    Environment.NewLine,
                    Environment.NewLine,
                    ex.StackTrace));
            }
        }

        private void HelpBtn_Click(object sender, RoutedEventArgs e)
        {

        }

        public async Task SetandLoadDevice(DeviceInfo objDevice)
        {
        }

        /// <summary>
        /// Merges the string table for the current culture into this control's resources, e.g.
        /// culture "en-US" loads StringResources.en-US.xaml from the common resources assembly. An
        /// empty culture skips loading, and a missing dictionary is caught and logged.
        /// </summary>
        private void SetLanguageDictionary()
        {
            try
            {
                string language = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture;

                if (!string.IsNullOrEmpty(language))
                {
                    string dictionaryUrl = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources." + language + ".xaml";
                    ResourceDictionary dict = new ResourceDictionary();
                    dict.Source = new Uri(dictionaryUrl, UriKind.Absolute);
                    Resources.MergedDictionaries.Add(dict);
                }
            }
            catch (Exception exception)
            {
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name +
                   Environment.NewLine + "Exception: " + Environment.NewLine + exception.ToString());
            }
        }

        #endregion

        private void Slider_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Handling the preview event keeps the mouse wheel from reaching the slider, so
            // scrolling over it does not change its value.
            e.Handled = true;
        }

        /// <summary>
        /// Switches the main tab menu to the studio plugin by setting CurentPlugin on the view
        /// model of the window's MainTabMenu. Type is the first pluginListDictionary key whose
        /// value is MenuPluginType.ChromaStudio, or the default when none matches.
        /// </summary>
        private void btnChromaStudio_Click(object sender, RoutedEventArgs e)
        {
            var window = Window.GetWindow(this);
            TabMenu mainTabMenu = (window.FindName("MainTabMenu") as TabMenu);
            TabMenuVM tabMenuVM = mainTabMenu.DataContext as TabMenuVM;

            tabMenuVM.CurentPlugin = new PluginModel()
            {
                Name = Application.Current.TryFindResource(Constants.IXTELIN_CHROMA_MODULE).ToString().ToUpper(),
                PluginCode = Constants.IXTELIN_CHROMA_MODULE,
                Type = UtilityFunctions.pluginListDictionary.Where(p => p.Value == (int)MenuPluginType.ChromaStudio).Select(p => p.Key).FirstOrDefault()
            };
        }

        /// <summary>
        /// Forwards only user selections: the first change after a load and any change made under
        /// _isCallFromSignalR are swallowed. A pac is sent only when its Guid differs from the
        /// stored SelectedLightingPac, which is updated before the client call.
        /// </summary>
        private void LightPacsCmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isFirstLoad)
            {
                isFirstLoad = false;
                e.Handled = true;
                return;
            }
            if (_isCallFromSignalR)
            {
                e.Handled = true;
                return;
            }

            if (sender is ComboBox)
            {
                Contract.LightingEffectsLib.LightingEffects light = (sender as ComboBox).SelectedItem as Contract.LightingEffectsLib.LightingEffects;

                if (light != null)
                {
                    if (!light.Guid.Equals(ApplicationSetting.GetApplicationSettingInstance().SelectedLightingPac))
                    {
                        ApplicationSetting.GetApplicationSettingInstance().SelectedLightingPac = light.Guid;
                        LightingEffectsClient client = new LightingEffectsClient();
                        client.Set(light);
                    }
                }
            }
            // SelectionChanged is a routed event; marking it handled keeps it from bubbling to
            // parent selectors.
            e.Handled = true;
        }

        /// <summary>
        /// Hover and mouse-up both open the same tooltip to the left of helpBtn; only MouseLeave
        /// closes it.
        /// </summary>
        private void helpBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = this.helpBtn;
            HelpBtnTooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Left;
        }

        private void helpBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            HelpBtnTooltip.IsOpen = false;
        }

        private void helpBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = this.helpBtn;
            HelpBtnTooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Left;
        }

        /// <summary>
        /// Mirrors the toggle logic for the list of effect headers. The quick header shows
        /// contentGrid, and any other item shows the advanced panels; the choice is then persisted
        /// through OnOffAdvancedLighting.
        /// </summary>
        private async void listEffects_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            if (listBox == null || listBox.SelectedItem == null)
                return;
            bool value = false;
            if (listBox.SelectedItem.Equals("QuickEffectsHeader"))
            {
                contentGrid.Visibility = Visibility.Visible;
                stkChromaStudio.Visibility = Visibility.Collapsed;
                stkInstallChromaStudio.Visibility = Visibility.Collapsed;
            }
            else
            {
                contentGrid.Visibility = Visibility.Collapsed;
                if (this._isChromaInstalled)
                {
                    stkChromaStudio.Visibility = Visibility.Visible;
                    stkInstallChromaStudio.Visibility = Visibility.Collapsed;
                }
                else
                {
                    stkChromaStudio.Visibility = Visibility.Collapsed;
                    stkInstallChromaStudio.Visibility = Visibility.Visible;
                }
                LightPacsCmb.IsEnabled = btnChromaStudio.IsEnabled = true;
                value = true;
                RefreshConnectedChromaDevices();
            }
            await OnOffAdvancedLighting(value);
        }


        /// <summary>
        /// Sends the same flag in two sequential calls, SetEnableChromaStudio first and then
        /// SetLastEffect, awaiting each before the next.
        /// </summary>
        async Task OnOffAdvancedLighting(bool value)
        {
            LightingEffectsClient client = new LightingEffectsClient();
            await client.SetEnableChromaStudio(value);
            await client.SetLastEffect(value);
        }

        /// <summary>
        /// Does work only while stkChromaStudio is visible. It collects a "Product_ID_Edition_ID"
        /// key, for example "12_3", for each plugged device that either the effects list or its
        /// device instance marks as enabled.
        /// </summary>
        private void RefreshConnectedChromaDevices()
        {
            if (stkChromaStudio.Visibility == Visibility.Visible)
            {
                List<string> chromampatlist = new List<string>();
                foreach (Device dev in ApplicationSetting.GetApplicationSettingInstance().PlugedDevices)
                {
                    DeviceInstance deviceInstance = DeviceHelper.GetDeviceInstance(dev);
                    if (LightingEffectsList.Instance().IsChromaEnabledDevice(dev) ||
                        deviceInstance.IsChromaEnabled)
                    {
                        chromampatlist.Add(dev.Product_ID + "_" + dev.Edition_ID);
                    }
                }
            }
        }

        /// <summary>
        /// Switches the tab menu to the plugin registered as MenuPluginType.SynapseConfiguration,
        /// with a name taken from the "topBarSynapse" resource. It then sets SelectedTab on the
        /// content that is now in the window's pluginContent.
        /// </summary>
        private void btnChromaInstall_Click(object sender, RoutedEventArgs e)
        {
            var window = Window.GetWindow(this);
            TabMenu mainTabMenu = (window.FindName("MainTabMenu") as TabMenu);
            TabMenuVM tabMenuVM = mainTabMenu.DataContext as TabMenuVM;

            tabMenuVM.CurentPlugin = new PluginModel()
            {
                Name = Application.Current.TryFindResource("topBarSynapse").ToString().ToUpper(),
                PluginCode = UtilityFunctions.pluginListDictionary.Where(p => p.Value == (int)MenuPluginType.SynapseConfiguration).Select(p => p.Key).FirstOrDefault(),
                Type = UtilityFunctions.pluginListDictionary.Where(p => p.Value == (int)MenuPluginType.SynapseConfiguration).Select(p => p.Key).FirstOrDefault()

            };

            var cctl = ((ContentControl)window.FindName("pluginContent"));
            (cctl.Content as CommonNavigationalPropertiesInterface).SelectedTab = 1;
        }

        /// <summary>
        /// Unlike LoadUI, this re-reads the installed modules at click time and writes the chosen
        /// state back through OnOffAdvancedLighting; an unchecked or null state selects the quick
        /// view.
        /// </summary>
        private async void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            bool value = false;
            if (!Convert.ToBoolean((sender as ToggleButton).IsChecked))
            {
                contentGrid.Visibility = Visibility.Visible;
                txtQuickEffectDetails.Visibility = Visibility.Visible;
                txtAdvancedEffectDetails.Visibility = Visibility.Collapsed;
                stkChromaStudio.Visibility = Visibility.Collapsed;
                stkInstallChromaStudio.Visibility = Visibility.Collapsed;
            }
            else
            {
                _isChromaInstalled = ApplicationSetting._instance.OptionalInstalledModules.Any(x => x.Name.ToLower().Contains("chroma"));
                contentGrid.Visibility = Visibility.Collapsed;
                if (this._isChromaInstalled)
                {
                    stkChromaStudio.Visibility = Visibility.Visible;
                    txtAdvancedEffectDetails.Visibility = Visibility.Visible;
                    stkInstallChromaStudio.Visibility = Visibility.Collapsed;
                    txtQuickEffectDetails.Visibility = Visibility.Collapsed;
                }
                else
                {
                    txtAdvancedEffectDetailsInstall.Visibility = Visibility.Visible;
                    stkChromaStudio.Visibility = Visibility.Collapsed;
                    stkInstallChromaStudio.Visibility = Visibility.Visible;
                    txtQuickEffectDetails.Visibility = Visibility.Collapsed;
                }

                LightPacsCmb.IsEnabled = btnChromaStudio.IsEnabled = true;
                value = true;
                RefreshConnectedChromaDevices();
            }
            await OnOffAdvancedLighting(value);
        }

        /// <summary>
        /// Clicking the tutorial popup dismisses it the same way unloading does: both views are
        /// hidden, and the cleared flag is saved so the popup does not appear on the next load.
        /// </summary>
        private void popUpIxtelinHypershiftLighting_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            popUpIxtelinHypershiftLighting.Visibility = Visibility.Hidden;
            animationIxtelinHypershift.Visibility = Visibility.Hidden;
            ApplicationSetting.GetApplicationSettingInstance().IsAdvanceLightingTutorial = false;
            UtilityFunctions.UpdateSetting();
        }
    }
}
