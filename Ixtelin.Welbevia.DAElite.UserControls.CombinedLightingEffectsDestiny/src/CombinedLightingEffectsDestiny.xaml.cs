/*
 * Lets the user pick and tune a lighting effect for the current device, or switch to a studio
 * panel that offers light packs and a list of studio-capable devices. OnLoad reads the current
 * device, SetandLoadDevice copies it into deviceinfo, and AssignEffects fetches the stored effect,
 * builds the localized effect list and selects the matching entry. ddlEffetcs_SelectionChanged
 * then lays out the colour, slider, checkbox and wave controls, and sends the effect through
 * effectsClient.Set when the entry has changed. The individual control handlers edit the shared
 * effect, write the per-effect values in defaults to an XML file, and send the effect again. The
 * fields effect, selectedEffectType, direction_type and callfromSelectionChange are shared by all
 * these handlers, so the order of calls matters. The Loaded handler is hooked only by OnLoad; it
 * sets the header selection, the light pack combo box and the event subscriptions that Unloaded
 * removes.
 */
using Contract.Common;
using Contract.LightingEffectsLib;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.CustomColorControl;
using Ixtelin.Welbevia.DAElite.UserControls.LightingEffects;
using Ixtelin.Welbevia.DynamicTabMenuControl;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml;
using System.Xml.Serialization;

namespace Ixtelin.Welbevia.DAElite.UserControls.CombinedLightingEffectsDestiny
{
    using LightingEffects = Contract.LightingEffectsLib.LightingEffects;

    /// <summary>
    /// Interaction logic for CombinedLightingEffectsDestiny.xaml
    /// </summary>
    public partial class CombinedLightingEffectsDestiny : UserControl
    {
        /// <summary>
        /// The single Device object sent with quick effects. SetandLoadDevice overwrites its fields
        /// in place, and AssignEffects checks it by reference with Contains, so it must stay the
        /// same instance for the life of the control.
        /// </summary>
        Device deviceinfo;
        /// <summary>
        /// The DeviceInfo last passed to SetandLoadDevice. SetWaveDirectionToggle and the selection
        /// handler read its Product_ID and Handle. It stays null until SetandLoadDevice first runs,
        /// and SetWaveDirectionToggle returns early in that case.
        /// </summary>
        DeviceInfo objDevice;
        /// <summary>
        /// Holds the direction-toggle style dictionary. It is loaded again in the Loaded handler,
        /// on a theme change and in SetWaveDirectionToggle. The wave branch of the selection
        /// handler reads the circular style from it.
        /// </summary>
        ResourceDictionary res;
        /// <summary>
        /// Holds "updown", "leftright", "clockanticlock" or empty. The wave code writes a Direction
        /// only for these three values, so while this is empty the effect's Direction is left as it
        /// is.
        /// </summary>
        String direction_type = String.Empty;
        /// <summary>
        /// A single client kept for the life of the control. The selection handler and every
        /// control handler send effects through it, and AssignEffects reads the stored effect
        /// through it.
        /// </summary>
        private LightingEffectsClient effectsClient;
        /// <summary>
        /// The effect currently being edited, shared by every handler. The selection handler
        /// replaces it, or keeps it when the chosen entry equals selectedEffectType. The control
        /// handlers change it in place and then send it.
        /// </summary>
        private LightingEffects effect;
        const string DESTINY2 = "Destiny2";
        private List<String> EffectsList { get; set; }
        public Profile GetSetProfile { get; set; }
        /// <summary>
        /// The localized name of the effect last sent or last loaded from the service. The
        /// selection handler compares it with the chosen entry to decide two things: whether to
        /// reuse the stored colours, and whether to send.
        /// </summary>
        string selectedEffectType = string.Empty;
        bool callfromSelectionChange = false;
        /// <summary>
        /// Per-effect remembered colours, durations, random flags and wave toggle state. The
        /// new-effect branches of the selection handler seed the controls from it, and the control
        /// handlers write into it.
        /// </summary>
        QuickEffectDefaults defaults;
        /// <summary>
        /// Reassigned by SetWaveDirectionToggle, OnLoad, the selection handler and btnChroma_Click.
        /// Its value therefore depends on whichever ran last, and after btnChroma_Click it
        /// describes the last plugged device examined.
        /// </summary>
        private DeviceInstance _deviceInstance;
        private DeviceEventsClient _client;
        private bool _isCallFromSignalR;
        private Stopwatch sw=new Stopwatch();
        /// <summary>
        /// Set in the Loaded handler and stays false until then. listEffects_SelectionChanged reads
        /// it to choose between the studio panel and the install panel.
        /// </summary>
        private bool _isChromaInstalled;
        public String SelectedEffect { get; set; }
        public CombinedLightingEffectsDestiny()
        {
             sw.Start();
            EffectsList = new List<String>();
            EffectsList.Add("QuickEffectsHeader");
            EffectsList.Add("ChromaEffectsHeader");
            InitializeComponent();
            // listEffects exists only after InitializeComponent, so this assignment must follow
            // it. The list must be filled before it is bound, because a plain List raises no
            // change notifications.
            listEffects.ItemsSource = EffectsList;         
            // This first instance serves only to give the serializer its type. The deserialized
            // object below replaces it, and nothing here catches a read or parse failure, so such
            // an exception leaves the constructor.
            defaults = new QuickEffectDefaults();
            // Unloaded takes off the subscriptions made by the constructor, Loaded and OnLoad.
            this.Unloaded += new RoutedEventHandler(CombinedLightingEffectsCtl_Unloaded);
            effectsClient = new LightingEffectsClient();
            deviceinfo = new Device();
            // ThemeChange is reached through the type, so it is a static event. It keeps this
            // control referenced until the Unloaded handler removes the subscription.
            UtilityFunctions.ThemeChange += new Action<SynapseUiTheme>(UtilityFunctions_ThemeChange);           
            // The remembered per-effect values are read once at construction. The handlers update
            // this object, and SaveUserDefaults persists it.
            XmlSerializer ser = new XmlSerializer(defaults.GetType());
            using (XmlReader reader = XmlReader.Create(UtilityFunctions.GetBaseDirectoryPath() + @"..\Ixtelin.Welbevia.CommonResources\Settings\QuickEffectUserValues.xml"))
            {
                defaults = (QuickEffectDefaults)ser.Deserialize(reader);
            }
        }

        /// <summary>
        /// Refreshing the item templates re-reads the localized header text. OnLoad then rebuilds
        /// the effect list, because the combo items and selectedEffectType are localized strings
        /// that would otherwise stay in the old language. OnLoad's task is not awaited, so this
        /// handler returns before the reload finishes.
        /// </summary>
        private void UtilityFunctions_LanguageChanged()
        {
            listEffects.Items.Refresh();
            // The device list is refreshed only while both the studio panel and its device list
            // are showing.
            if (this.stkChromaStudio.Visibility == Visibility.Visible && this.stkConnectedDevices.Visibility == Visibility.Visible)
            {
                listDevices.Items.Refresh();
            }
            OnLoad();
        }


        /// <summary>
        /// The theme argument is not read. Reloading the dictionary picks up the styles for the new
        /// theme, and SetWaveDirectionToggle then applies the matching toggle style again.
        /// </summary>
        void UtilityFunctions_ThemeChange(SynapseUiTheme obj)
        {
            res = (ResourceDictionary)Application.LoadComponent(new Uri("/Ixtelin.Welbevia.CommonResources;component/Resources/ResourceStyles/Styles/RzSynapseDirectionToggle.xaml", UriKind.RelativeOrAbsolute));
            SetWaveDirectionToggle();
        }

        /// <summary>
        /// Picks the toggle style and direction_type for the shown device and makes the wave
        /// controls visible. For example, Product_ID 76 gives the circular style and
        /// "clockanticlock". If no ID matches and the instance's WaveDirection is none of the three
        /// cases, direction_type stays empty and WavesStack keeps the visibility it had, which is
        /// collapsed when the call comes from the selection handler.
        /// </summary>
        private void SetWaveDirectionToggle()
        {
            if (objDevice == null)
                return;
            // The instance is looked up from objDevice here, so the fallback below reflects the
            // device being shown and not whatever an earlier call stored in the field.
            _deviceInstance = DeviceHelper.GetDeviceInstance(UtilityFunctions.ConvertDevice(objDevice));
            res = (ResourceDictionary)Application.LoadComponent(new Uri("/Ixtelin.Welbevia.CommonResources;component/Resources/ResourceStyles/Styles/RzSynapseDirectionToggle.xaml", UriKind.RelativeOrAbsolute));
            // Listed product IDs force a fixed direction style. The device instance's
            // WaveDirection is consulted only when no ID matched, that is, when direction_type is
            // still empty.
            if (objDevice.Product_ID == 68 || objDevice.Product_ID == 70 || objDevice.Product_ID == 96 || objDevice.Product_ID == 90 || objDevice.Product_ID == 89 || objDevice.Product_ID == 100)
            {
                this.WaveToggle.Style = (Style)res["RzDirectionToggleButton.UpDown"];
                WavesStack.Visibility = Visibility.Visible;
                direction_type = "updown";
            }
            else if (objDevice.Product_ID == 515 || objDevice.Product_ID == 534 || objDevice.Product_ID == 545 || objDevice.Product_ID == 3844)
            {
                this.WaveToggle.Style = (Style)res["RzDirectionToggleButton.LeftRight"];
                WavesStack.Visibility = Visibility.Visible;
                direction_type = "leftright";
            }
            else if (objDevice.Product_ID == 76)
            {
                this.WaveToggle.Style = (Style)res["RzDirectionToggleButton.Circular"];
                WavesStack.Visibility = Visibility.Visible;
                direction_type = "clockanticlock";
            }
            // direction_type is cleared in the selection handler before this runs. Otherwise a
            // value from an earlier device would skip this fallback.
            if (_deviceInstance != null && String.IsNullOrEmpty(direction_type))
            {
                switch (_deviceInstance.WaveDirection)
                {
                    case WaveDirection.LeftRight:
                        this.WaveToggle.Style = (Style)res["RzDirectionToggleButton.LeftRight"];
                        WavesStack.Visibility = Visibility.Visible;
                        direction_type = "leftright";
                        break;
                    case WaveDirection.UpDown:
                        this.WaveToggle.Style = (Style)res["RzDirectionToggleButton.UpDown"];
                        WavesStack.Visibility = Visibility.Visible;
                        direction_type = "updown";
                        break;
                    case WaveDirection.CyclicWaveEffect:
                        this.WaveToggle.Style = (Style)res["RzDirectionToggleButton.Circular"];
                        WavesStack.Visibility = Visibility.Visible;
                        direction_type = "clockanticlock";
                        break;
                }

            }

        }

        /// <summary>
        /// The button's enabled state depends only on PlugedDevices, through IsApplyAllEnabled,
        /// while the text counts normal and module devices together. For example, one normal and
        /// one module device give a count of 2, so the "ApplyQuickEffects" text is shown even
        /// though the button may be disabled.
        /// </summary>
        private void IsSyncEffectEnabled()
        {
            btnChroma.IsEnabled = IsApplyAllEnabled;
            var plugedDevCount = ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Count + ApplicationSetting.GetApplicationSettingInstance().PlugedModuleDevices.Count;
            // With exactly one plugged device (normal and module devices counted together), the
            // text explains why apply-to-all is unavailable.
            ChromaText.Text = (ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Any() ||
                               ApplicationSetting.GetApplicationSettingInstance().PlugedModuleDevices.Any()) && plugedDevCount == 1 ? Application.Current.TryFindResource("ApplyAllQuickEffectsDisbaled") as String : Application.Current.TryFindResource("ApplyQuickEffects") as String;
        }

        /// <summary>
        /// Each removal uses a new delegate instance. This still detaches the earlier subscription,
        /// because delegates compare equal by target and method.
        /// </summary>
        private void CombinedLightingEffectsCtl_Unloaded(object sender, RoutedEventArgs e)
        {
            UtilityFunctions.LanguageChange -= new Action(UtilityFunctions_LanguageChanged);
            ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.CollectionChanged -= PlugedDevices_CollectionChanged;
            if (_client != null)
                _client.OnLightPacSwitched -= _client_OnLightPacSwitched;
            UtilityFunctions.ThemeChange -= new Action<SynapseUiTheme>(UtilityFunctions_ThemeChange);
            this.Loaded -= new RoutedEventHandler(CombinedLightingEffects_Loaded);
        }

        /// <summary>
        /// True only when at least two plugged devices support the current effect. Apply-to-all is
        /// pointless for a single device.
        /// </summary>
        public Boolean IsApplyAllEnabled
        {
            // Walks every plugged device on each read, so every access costs one instance lookup
            // and one library query per device. Example with current effect "wave": device A's own
            // list contains wave, device B's own list is empty and the library lists wave, and
            // device C's own list lacks wave. The count is 2, so the result is true. While effect
            // is null, the count stays 0 and the result is false.
            get
            {
                int count = 0;
                foreach (var dev in ApplicationSetting.GetApplicationSettingInstance().PlugedDevices)
                {
                    // GetSupportedEffects takes a list, so the single device is wrapped in one.
                    var devList = new List<Device>();
                    var deviceIns = DeviceHelper.GetDeviceInstance(dev);
                    devList.Add(dev);
                    List<string> supported = deviceIns.SupportedEffects;
                    var supportedEffects = LightingEffectsList.Instance().GetSupportedEffects(devList);
                    // Mousepads and headsets are treated as supporting Reactive whenever the
                    // library lists any effect for them. The same rule is used in AssignEffects
                    // and btnChroma_Click.
                    if (dev.Type == Convert.ToUInt32(ProductType.Mousepad) || dev.Type == Convert.ToUInt32(ProductType.Headset))
                    {
                        if (supportedEffects.Any() && !supportedEffects.Contains("reactive"))
                            supportedEffects.Add("reactive");
                    }
                    // A device's own SupportedEffects list takes precedence. The library's list is
                    // used only when that one is empty.
                    var virtualSupportedEffects = supported.Any() ? supported : supportedEffects;
                    if (effect != null && virtualSupportedEffects.Contains(effect.Effect))
                        count++;
                }
                return count > 1;
            }
        }

        /// <summary>
        /// Runs when the service reports a pack switch. It reloads the packs and finds the reported
        /// Guid. If the Guid is missing, index is -1, and setting SelectedIndex to -1 clears the
        /// combo box selection.
        /// </summary>
        private async void _client_OnLightPacSwitched(Guid pac)
        {

            var lightpacs = await new LightingEffectsClient().LoadLightPacs();
            var lights = lightpacs;
            if (lights != null && lights.Any())
            {
                // For example, if the reported Guid matches the third pack in the list, index is
                // 2.
                var index = lights.FindIndex(x => x.Guid.Equals(pac));
                // LoadLightPacs may resume off the UI thread, so the combo box and the shared
                // setting are updated through the dispatcher.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Same guard as at load: selecting the pack the service reports must not
                    // trigger another Set for it.
                    _isCallFromSignalR = true;
                    ApplicationSetting.GetApplicationSettingInstance().SelectedLightingPac = pac;
                    LightPacsCmb.SelectedIndex = index;
                     _isCallFromSignalR = false;
                }));
            }

        }
        
        /// <summary>
        /// The studio setting is read before a header is selected. The selection raises
        /// listEffects_SelectionChanged, which writes the setting back, so reading it afterwards
        /// would only return the value just written. Any exception from the awaited calls is caught
        /// and logged below.
        /// </summary>
        private async void CombinedLightingEffects_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Removing before adding keeps repeated Loaded events from subscribing the
                // language handler more than once.
                UtilityFunctions.LanguageChange -= new Action(UtilityFunctions_LanguageChanged);
                UtilityFunctions.LanguageChange += new Action(UtilityFunctions_LanguageChanged);
                res = (ResourceDictionary)Application.LoadComponent(new Uri("/Ixtelin.Welbevia.CommonResources;component/Resources/ResourceStyles/Styles/RzSynapseDirectionToggle.xaml", UriKind.RelativeOrAbsolute));
                // This subscription keeps the apply-to-all state and the studio device list in
                // step with plugging and unplugging. Unloaded removes it.
                ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.CollectionChanged += PlugedDevices_CollectionChanged;
                // Studio is treated as installed when any optional module name contains "chroma",
                // ignoring case.
                _isChromaInstalled =
                    ApplicationSetting._instance.OptionalInstalledModules.Any(
                        x => x.Name.ToLower().Contains("chroma"));
                // One client serves the three awaited queries in this method: load packs, read the
                // studio setting and read the active pack.
                LightingEffectsClient lightingClient = new LightingEffectsClient();
                var lightpacs = await lightingClient.LoadLightPacs();  
                var chromaEnabled=await lightingClient.GetChromaStudioSetting();
                if (!chromaEnabled)
                {
                    // Item 0 is the quick effects header and item 1 is the studio header. This
                    // selection raises listEffects_SelectionChanged, which writes the studio
                    // setting back.
                    listEffects.SelectedItem = listEffects.Items[0];
                }
                else
                {
                    listEffects.SelectedItem = listEffects.Items[1];
                    if (_isChromaInstalled)
                    {
                        stkChromaStudio.Visibility = Visibility.Visible;
                        stkInstallChromaStudio.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        stkChromaStudio.Visibility = Visibility.Collapsed;
                        stkInstallChromaStudio.Visibility = Visibility.Visible;
                    }
                    RefreshConnectedChromaDevices();
                }
                // RefreshConnectedChromaDevices returns at once unless the studio panel is
                // visible, so on the quick-effects path this call changes nothing.
                RefreshConnectedChromaDevices();
                // With no light packs, the combo box is hidden and the method returns before
                // subscribing to pack-switch events.
                if (lightpacs == null || lightpacs.Count==0)
                {
                    this.LightPacsCmb.Visibility = Visibility.Collapsed;
                    btnChromaStudio.Margin = new Thickness(0);
                    return;
                }
                else
                {
                    // The studio button gets a left margin of 20 only when the pack combo box is
                    // shown, and 0 when it is hidden.
                    btnChromaStudio.Margin = new Thickness(20, 0, 0, 0);
                    this.LightPacsCmb.ItemsSource = lightpacs;
                    this.LightPacsCmb.Visibility = lightpacs.Any() ? Visibility.Visible : Visibility.Collapsed;
                    // If no active pack is returned, nothing is selected in the combo box, but the
                    // pack-switch subscription below is still made.
                    var activeLightPac = await lightingClient.GetActiveLightPac();
                   
                    if (lightpacs.Any()&&activeLightPac!=null)
                    {
                        // If the active pack's Guid is not in the loaded list, index is -1 and the
                        // combo box is left with no selection.
                        var index = lightpacs.FindIndex(x => x.Guid.Equals(activeLightPac.Guid));
                        // With this flag set, LightPacsCmb_SelectionChanged returns at once. A
                        // selection made here to show the active pack is then not sent back to the
                        // service as a new choice.
                        _isCallFromSignalR = true;
                        this.LightPacsCmb.SelectedIndex = index;
                        _isCallFromSignalR = false;
                    }                
                    // The client is kept in a field so that Unloaded can detach the handler from
                    // the same object.
                    _client = DeviceEventsClient.getInstance();
                    _client.OnLightPacSwitched += _client_OnLightPacSwitched;
                }
                // e is null when this is called directly rather than raised by WPF.
                if (e != null)
                    e.Handled = true;
            }
            catch (Exception ex)
            {
                // CurrentDevice.Name is evaluated inside the catch, so the log line names the
                // device that was current when the failure happened.
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Public entry point that loads the current device into the control. IsSyncEffectEnabled
        /// runs before SetandLoadDevice, so at that moment IsApplyAllEnabled still sees the effect
        /// from the previous load, or null on the first load. Each call also adds the Loaded
        /// subscription.
        /// </summary>
        public async Task OnLoad()
        {
            var currentdev = UtilityFunctions.ConvertDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);
            // A non-positive product ID means there is no usable current device, so nothing is
            // loaded.
            if (currentdev.Product_ID <= 0) return;
            _deviceInstance = DeviceHelper.GetDeviceInstance(currentdev);
            IsSyncEffectEnabled();
            // AssignEffects returns without doing anything when this profile is null.
            GetSetProfile = ApplicationSetting._instance.ActiveProfile;
            await SetandLoadDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);
            // Loaded is hooked only after the first load. Unloaded removes it again.
            this.Loaded += new RoutedEventHandler(CombinedLightingEffects_Loaded);
        }

        /// <summary>
        /// Passing null as the event arguments is allowed, because the selection handler sets
        /// Handled only when its arguments are not null.
        /// </summary>
        private void PlugedDevices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IsSyncEffectEnabled();
            try
            {
                // Rebuilds the panel for the current selection, because the set of plugged devices
                // can change what Reactive on a mousepad shows.
                ddlEffetcs_SelectionChanged(ddlEffetcs, null);
                RefreshConnectedChromaDevices();
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs(string.Format("Device Name: {0} {1} Exception: {2}{3}", ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name, Environment.NewLine, Environment.NewLine, ex.StackTrace));
            }
        }


        /// <summary>
        /// The body runs on the control's dispatcher. The lambda is async and is passed as an
        /// Action, so the awaited dispatcher operation completes when the lambda reaches its first
        /// await. Callers such as OnLoad can therefore resume before the effect entry has been
        /// selected.
        /// </summary>
        private async Task AssignEffects()
        {
            await this.Dispatcher.BeginInvoke(new Action(async () =>
            {
                // With no data context or no profile, the list and the current effect are left
                // unchanged.
                if (this.DataContext == null || GetSetProfile == null)
                    return;
                var effectslist = new List<string>();
                // A fresh effect carrying only deviceinfo and the active profile is used as the
                // query key for Get.
                effect = new LightingEffects();
                effect.Devices.Clear();
                effect.Devices.Add(deviceinfo);
                effect.Device = deviceinfo;
                effect.Profiles.Clear();
                effect.Profiles.Add(GetSetProfile);
                // Get fills effect by reference with the stored state for this device and profile.
                // The profile is added again afterwards, because the returned object may not carry
                // it.
                effectsClient.Get(ref effect);
                effect.Profiles.Add(GetSetProfile);
                // The localized list is built from base_effect's SupportedEffects. "spectrum" is
                // looked up under the "Spectrum" key, and every other name under the key
                // UppercaseFirst returns.
                var base_effect = new LightingEffects();
                base_effect.Devices.Add(deviceinfo);
                base_effect.SupportedEffects.ForEach(p =>
                {
                    if (p == "spectrum")
                    {
                        effectslist.Add(Application.Current.TryFindResource("Spectrum") as String);
                        return;
                    }
                    // TryFindResource returns null when a key is not found, so an effect with no
                    // matching resource adds a null entry to the list.
                    effectslist.Add(Application.Current.TryFindResource(UtilityFunctions.UppercaseFirst(p)) as String);
                });
                // "None" is moved to the end after sorting, although it is removed from the list a
                // few lines below in every case.
                if (effectslist.IndexOf(Application.Current.TryFindResource("None").ToString()) >= 0)
                {
                    effectslist.Remove(Application.Current.TryFindResource("None").ToString());
                    effectslist.Sort();
                    effectslist.Add(Application.Current.TryFindResource("None").ToString());
                }
                else
                {
                    effectslist.Sort();
                }
                // Falls back to the device instance's own effect list when the base effect reports
                // none.
                if (effectslist.Any() == false)
                {
                    _deviceInstance.SupportedEffects.ForEach(p =>
                    {
                        if (p == "spectrum")
                        {
                            effectslist.Add(Application.Current.TryFindResource("Spectrum") as String);
                            return;
                        }
                        effectslist.Add(Application.Current.TryFindResource(UtilityFunctions.UppercaseFirst(p)) as String);
                    });
                    if (effectslist.IndexOf(Application.Current.TryFindResource("None").ToString()) >= 0)
                    {
                        effectslist.Remove(Application.Current.TryFindResource("None").ToString());
                        effectslist.Sort();
                        effectslist.Add(Application.Current.TryFindResource("None").ToString());
                    }
                    else
                    {
                        effectslist.Sort();
                    }

                }
                effectslist.Remove(Application.Current.TryFindResource("None").ToString());
                // Mousepads and headsets always get Reactive offered, whatever the device reports.
                // The list is sorted again so it stays alphabetical.
                if (ApplicationSetting._instance.CurrentDevice.Type == Convert.ToUInt16((ProductType.Mousepad)) || ApplicationSetting._instance.CurrentDevice.Type == Convert.ToUInt16((ProductType.Headset)))
                {
                    if (!effectslist.Contains((Application.Current.TryFindResource("Reactive").ToString())))
                        effectslist.Add(Application.Current.TryFindResource("Reactive").ToString());
                    effectslist.Sort();
                }
                // The combo box shows localized names. The selection handler compares these
                // strings with GetLocalizedValue results and with selectedEffectType.
                this.ddlEffetcs.ItemsSource = effectslist;

                // deviceinfo is put first in Devices only if Get returned an effect that does not
                // already hold that same object.
                this.effect.Device = deviceinfo;
                if (!this.effect.Devices.Contains(deviceinfo))
                    this.effect.Devices.Insert(0, deviceinfo);
                if (effect == null)
                    return;
                // selectedEffectType is set to the stored effect's localized name. The selection
                // that follows then matches it, reuses the stored colours and does not send the
                // effect again. For example, a stored "static" effect selects the Static entry
                // without a Set.
                selectedEffectType = this.effect.Effect == "spectrum" ? UtilityFunctions.GetLocalizedValue(EffectType.Spectrum) : Application.Current.TryFindResource(UtilityFunctions.UppercaseFirst(this.effect.Effect)) as String;
                var chromaEnabled = await new LightingEffectsClient().GetChromaStudioSetting();
                // A stored AdvancedLightingFX effect with the studio off turns off the display-off
                // lighting option.
                if (this.selectedEffectType == UtilityFunctions.GetLocalizedValue(EffectType.AdvancedLightingFX) && !chromaEnabled)
                {
                    ((LightingModel)this.DataContext).IsSwitchOffLightingWhenDisplayOffEnabled = false;
                }
                // A stored "combine" effect is shown as Spectrum. If the stored effect is not in
                // the list (index -1), Spectrum is selected. If the index equals the current
                // selection, SelectionChanged would not fire, so the handler is called directly to
                // fill the panel.
                var index = this.effect.Effect == "combine" ? this.ddlEffetcs.Items.IndexOf(UtilityFunctions.GetLocalizedValue(EffectType.Spectrum)) : this.ddlEffetcs.Items.IndexOf(selectedEffectType);
                if (index == -1)
                    this.ddlEffetcs.SelectedItem = UtilityFunctions.GetLocalizedValue(EffectType.Spectrum);
                else if (index == this.ddlEffetcs.SelectedIndex)
                    ddlEffetcs_SelectionChanged(this.ddlEffetcs, null);
                else
                    this.ddlEffetcs.SelectedIndex = index;
            }));
        }

        private void HelpBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The fields are copied into the existing deviceinfo instead of replacing it, so every
        /// list that already holds deviceinfo sees the new device. AssignEffects must run after the
        /// copy, because it sends deviceinfo to Get.
        /// </summary>
        public async Task SetandLoadDevice(DeviceInfo objDevice)
        {
            this.objDevice = objDevice;
            deviceinfo.Edition_ID = objDevice.Edition_ID;
            deviceinfo.Firmware_Version = objDevice.Firmware_Version;
            deviceinfo.Handle = objDevice.Handle;
            deviceinfo.Layout = objDevice.Layout;
            deviceinfo.Name = objDevice.Name;
            deviceinfo.Product_ID = objDevice.Product_ID;
            deviceinfo.Serial_Number = objDevice.Serial_Number;
            deviceinfo.SKU_ID = objDevice.SKU_ID;
            deviceinfo.Type = objDevice.Type;
            deviceinfo.Vendor_ID = objDevice.Vendor_ID;
            await AssignEffects();
        }

        /// <summary>
        /// Green, checked (right, down or clock) and transparent are the reset values for picker 1,
        /// the wave toggle and picker 2.
        /// </summary>
        public void ResetQuickEffectDefaults()
        {
            ColorPicker1.Color = Colors.Green;
            WaveToggle.IsChecked = true;
            ColorPicker2.Color = Colors.Transparent;
        }

        /// <summary>
        /// Builds a pack URI from the culture name; for example, a culture of "fr-FR" gives
        /// StringResources.fr-FR.xaml. An empty culture adds nothing. Each call appends another
        /// merged dictionary, and in WPF the dictionary merged last wins for duplicate keys.
        /// </summary>
        void SetLanguageDictionary()
        {
            try
            {  
                string filepath = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture;
                if (!String.IsNullOrEmpty(filepath))
                {
                    var languageDictionary = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources." + filepath + ".xaml";
                    ResourceDictionary langRd = new ResourceDictionary(); 
                    langRd.Source = new Uri(languageDictionary, UriKind.Absolute);
                    this.Resources.MergedDictionaries.Add(langRd);
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// ShowDefaultPanel collapses every optional control first, and each branch then shows only
        /// what its effect needs. In each branch, the stored values are reused when the chosen
        /// entry equals selectedEffectType. Otherwise a new effect is built from defaults.
        /// </summary>
        private async void ddlEffetcs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (((ComboBox)sender).SelectedValue != null)
            {
                try
                {
                    // While this flag is set, the colour, slider, toggle and checkbox handlers
                    // update their values but do not call Set. Without it, setting the pickers and
                    // controls below would send one Set per control change before the final one.
                    callfromSelectionChange = true;
                    ShowDefaultPanel();
                    // This return happens inside the try, so the finally block still clears
                    // callfromSelectionChange.
                    if (this.DataContext == null) return;
                    bool allowExecuteCommandToServer = true;
                    ((LightingModel)this.DataContext).IsSwitchOffLightingWhenDisplayOffEnabled=true;
                    var SelectedVal = ((ComboBox)sender).SelectedValue.ToString();
                    btnChroma.Visibility = Visibility.Visible;
                    ChromaText.Visibility = Visibility.Visible;
                    direction_type = String.Empty;
                    _deviceInstance = DeviceHelper.GetDeviceInstance(UtilityFunctions.ConvertDevice(objDevice));
                    // The DESTINY2 entry takes the device's default effect from the service and
                    // shows no colour, slider or wave controls. If it is then sent,
                    // selectedEffectType becomes the localized name of whatever effect GetDefault
                    // returned.
                    if (SelectedVal == LocalizedValue.GetLocalizedValue(DESTINY2))
                    {
                        effect = effectsClient.GetDefault(objDevice.Handle);
                    }
                    else if (SelectedVal == UtilityFunctions.GetLocalizedValue(EffectType.Breathing))
                    {
                        FirstColorStack.Visibility = Visibility.Visible;
                        SecondColorStack.Visibility = Visibility.Visible;
                        DisplayCheckBox.Visibility = Visibility.Visible;
                        ColorPicker1.ShowTransparent = true;
                        ColorPicker2.ShowTransparent = true;
                        // The stored branch reads Colors[0] and Colors[1], so it expects the
                        // stored breathing effect to carry two colours.
                        if (effect != null && selectedEffectType == ((ComboBox)sender).SelectedValue.ToString())
                        {
                            ColorPicker1.Color = RzColorToColor(effect.Colors[0]);
                            ColorPicker2.Color = RzColorToColor(effect.Colors[1]);
                            DisplayCheckBox.IsChecked = effect.RandomColor;
                        }
                        else
                        {
                            // effect is replaced before the pickers are set. Any picker change
                            // handler raised by these assignments therefore writes into the new
                            // effect and not into the old one.
                            effect = new LightingEffects();
                            effect.Effect = EffectType.Breathing.ToString().ToLower();
                            effect.Colors.Clear();
                            effect.Colors.Add(new RzColor());
                            effect.Colors.Add(new RzColor());
                            ColorPicker1.Color = defaults.Breathing_Color1;
                            ColorPicker2.Color = defaults.Breathing_Color2;
                            effect.Colors[0] = ColorToRzColor(ColorPicker1.Color);
                            effect.Colors[1] = ColorToRzColor(ColorPicker2.Color);
                            DisplayCheckBox.IsChecked = defaults.Breathing_IsRandom;
                            effect.RandomColor = DisplayCheckBox.IsChecked.Value;
                        }
                        // Convert.ToBoolean of a null IsChecked gives false, so an indeterminate
                        // checkbox leaves both pickers enabled.
                        if (Convert.ToBoolean(DisplayCheckBox.IsChecked))
                        {
                            ColorPicker1.IsEnabled = false;
                            ColorPicker2.IsEnabled = false;
                        }
                        else
                        {
                            ColorPicker1.IsEnabled = true;
                            ColorPicker2.IsEnabled = true;

                        }
                    }
                    else if (SelectedVal == UtilityFunctions.GetLocalizedValue(EffectType.Static))
                    {
                         ColorPicker1.IsEnabled = true;
                        ColorPicker2.IsEnabled = true;
                        FirstColorStack.Visibility = Visibility.Visible;
                        if (effect != null && selectedEffectType == ((ComboBox)sender).SelectedValue.ToString())
                        {
                            ColorPicker1.Color = RzColorToColor(effect.Colors[0]);
                        }
                        else
                        {
                            effect = new LightingEffects();
                            effect.Effect = EffectType.Static.ToString().ToLower();
                            effect.Colors.Clear();
                            effect.Colors.Add(new RzColor());
                            ColorPicker1.Color = defaults.Static_Color;
                            effect.Colors[0] = ColorToRzColor(ColorPicker1.Color);
                        }
                    }
                    else if (SelectedVal == UtilityFunctions.GetLocalizedValue(EffectType.Ripple))
                    {
                        ColorPicker1.IsEnabled = true;
                        ColorPicker2.IsEnabled = true;
                        FirstColorStack.Visibility = Visibility.Visible;
                        // Ripple hides the apply-to-all button and its text. IsSyncEffectEnabled
                        // at the end still sets the button's enabled state, but the button stays
                        // collapsed.
                        btnChroma.Visibility = Visibility.Collapsed;
                        ChromaText.Visibility = Visibility.Collapsed;
                        if (effect != null && selectedEffectType == ((ComboBox)sender).SelectedValue.ToString())
                        {
                            ColorPicker1.Color = RzColorToColor(effect.Colors[0]);
                        }
                        else
                        {
                            effect = new LightingEffects();
                            effect.Effect = EffectType.Ripple.ToString().ToLower();
                            effect.Colors.Clear();
                            effect.Colors.Add(new RzColor());
                            ColorPicker1.Color = defaults.Ripple_Color;
                            effect.Colors[0] = ColorToRzColor(ColorPicker1.Color);
                        }
                    }
                    else if (SelectedVal == UtilityFunctions.GetLocalizedValue(EffectType.AdvancedLightingFX))
                    {
                        // The setting is read on a pool thread. The await resumes on the UI
                        // thread, so the data context can be used right after it.
                        var chromaEnabled = await Task.Run(() => new LightingEffectsClient().GetChromaStudioSetting());
                        if (!chromaEnabled)
                            ((LightingModel) this.DataContext).IsSwitchOffLightingWhenDisplayOffEnabled = false;
                        // AdvancedLightingFX gets a new effect with no colours and shows no extra
                        // controls.
                        effect = new LightingEffects();
                        effect.Effect = EffectType.AdvancedLightingFX.ToString().ToLower();
                    }
                    else if (SelectedVal == UtilityFunctions.GetLocalizedValue(EffectType.Watches))
                    {
                        ColorPicker1.IsEnabled = true;
                        ColorPicker2.IsEnabled = true;
                        btnChroma.Visibility = Visibility.Visible;
                        ChromaText.Visibility = Visibility.Visible;
                        if (effect != null && selectedEffectType == ((ComboBox)sender).SelectedValue.ToString())
                        {
                            ColorPicker1.Color = RzColorToColor(effect.Colors[0]);
                            ColorPicker2.Color = RzColorToColor(effect.Colors[1]);
                        }
                        else
                        {
                            // Unlike the other new-effect branches, Watches takes both colours
                            // from the pickers' current values and not from defaults. Neither
                            // colour stack is made visible here.
                            effect = new LightingEffects();
                            effect.Effect = EffectType.Watches.ToString().ToLower();
                            effect.Colors.Clear();
                            effect.Colors.Add(new RzColor());
                            effect.Colors.Add(new RzColor());
                            effect.Colors[0] = ColorToRzColor(ColorPicker1.Color);
                            effect.Colors[1] = ColorToRzColor(ColorPicker2.Color);
                        }
                    }
                    else if (SelectedVal == UtilityFunctions.GetLocalizedValue(EffectType.Spectrum))
                    {
                        ColorPicker1.IsEnabled = true;
                        ColorPicker2.IsEnabled = true;
                        // Spectrum is always rebuilt as a new effect with no colours, so no stored
                        // values are reused for it.
                        effect = new LightingEffects();
                        effect.Effect = "spectrum";
                    }
                    else if (SelectedVal == UtilityFunctions.GetLocalizedValue(EffectType.Reactive))
                    {
                        var Type = ApplicationSetting._instance.CurrentDevice.Type;
                        // A mousepad in Reactive mode with no mouse plugged in shows a message
                        // instead of the controls, and the effect is not sent.
                        if (Type == Convert.ToUInt16((ProductType.Mousepad)) && !ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Any(x=>x.Type==(int)ProductType.Mouse))
                        {
                            this.MessageForMousePadWhenNoMouseDetected.Visibility = Visibility.Visible;
                            allowExecuteCommandToServer = false;
                        }
                        else{
                            ColorPicker1.IsEnabled = true;
                            ColorPicker2.IsEnabled = true;
                            FirstColorStack.Visibility = Visibility.Visible;
                            SliderStack.Visibility = Visibility.Visible;
                        }                       
                        // Keypads and keyboards always get the full Reactive controls and are
                        // always allowed to send.
                        if (Type == Convert.ToUInt16((ProductType.Keypad))    || Type == Convert.ToUInt16((ProductType.Keyboard))  )
                        {
                            this.MessageForMousePadWhenNoMouseDetected.Visibility = Visibility.Collapsed;
                            allowExecuteCommandToServer = true;
                            ColorPicker1.IsEnabled = true;
                            ColorPicker2.IsEnabled = true;
                            FirstColorStack.Visibility = Visibility.Visible;
                            SliderStack.Visibility = Visibility.Visible;
                        }
                        // In the stored branch, the slider is moved to match the stored duration,
                        // for example "long" gives 3. An unknown duration leaves the slider where
                        // it is.
                        if (effect != null && selectedEffectType == ((ComboBox)sender).SelectedValue.ToString())
                        {
                            ColorPicker1.Color = RzColorToColor(effect.Colors[0]);
                            AssignValueDuration(effect.Duration, DurationSlider);
                        }
                        else
                        {
                            effect = new LightingEffects();
                            effect.Effect = EffectType.Reactive.ToString().ToLower();
                            effect.Colors.Clear();
                            effect.Colors.Add(new RzColor());
                            ColorPicker1.Color = defaults.Reactive_Color;
                            effect.Colors[0] = ColorToRzColor(ColorPicker1.Color);
                            // The slider value goes through its text to the duration word. For
                            // example, a default of 2 gives "2", which AssignDuration turns into
                            // "medium".
                            DurationSlider.Value = defaults.Reactive_Duration;
                            AssignDuration(DurationSlider.Value.ToString());                        
                        }
                    }
                    else if (SelectedVal == UtilityFunctions.GetLocalizedValue(EffectType.Starlight))
                    {
                        // Starlight shows both pickers, with transparent allowed, plus the random
                        // checkbox and the duration slider.
                        ColorPicker1.ShowTransparent = true;
                        ColorPicker2.ShowTransparent = true;
                        FirstColorStack.Visibility = Visibility.Visible;
                        SecondColorStack.Visibility = Visibility.Visible;
                        DisplayCheckBox.Visibility = Visibility.Visible;
                        SliderStack.Visibility = Visibility.Visible;
                        
                        if (effect != null && selectedEffectType == ((ComboBox)sender).SelectedValue.ToString())
                        {
                            ColorPicker1.Color = RzColorToColor(effect.Colors[0]);
                            ColorPicker2.Color = RzColorToColor(effect.Colors[1]);
                            DisplayCheckBox.IsChecked = effect.RandomColor;
                            // A stored random flag disables the pickers here. The checkbox test
                            // below applies the same rule again from the checkbox state.
                            if (effect.RandomColor)
                            {
                                ColorPicker1.IsEnabled = false;
                                ColorPicker2.IsEnabled = false;
                            }
                            AssignValueDuration(effect.Duration, DurationSlider);
                        }
                        else
                        {
                            effect = new LightingEffects();
                            effect.Effect = EffectType.Starlight.ToString().ToLower();
                            effect.Colors.Clear();
                            effect.Colors.Add(new RzColor());
                            effect.Colors.Add(new RzColor());
                            ColorPicker1.Color = defaults.Starlight_Color1;
                            ColorPicker2.Color = defaults.Starlight_Color2;
                            effect.Colors[0] = ColorToRzColor(ColorPicker1.Color);
                            effect.Colors[1] = ColorToRzColor(ColorPicker2.Color);
                            DurationSlider.Value = defaults.Starlight_Duration;
                            AssignDuration(DurationSlider.Value.ToString());
                            DisplayCheckBox.IsChecked = defaults.Starlight_IsRandom;
                            effect.RandomColor = DisplayCheckBox.IsChecked.Value;
                        }
                        if (Convert.ToBoolean(DisplayCheckBox.IsChecked))
                        {
                            ColorPicker1.IsEnabled = false;
                            ColorPicker2.IsEnabled = false;
                        }
                        else
                        {
                            ColorPicker1.IsEnabled = true;
                            ColorPicker2.IsEnabled = true;

                        }
                    }
                    else if (SelectedVal == UtilityFunctions.GetLocalizedValue(EffectType.Wave))
                    {
                        ColorPicker1.IsEnabled = true;
                        ColorPicker2.IsEnabled = true;
                        // direction_type was cleared above, so this call sets it again for the
                        // shown device before any direction word is chosen.
                        SetWaveDirectionToggle();
                        // In the stored branch, only the toggle is updated. The effect keeps its
                        // stored Direction unchanged.
                        if (effect != null && selectedEffectType == ((ComboBox)sender).SelectedValue.ToString())
                        {
                            // A missing direction counts as the checked state (right, down or
                            // clock), the same as those three values.
                            if (effect.Direction == null || effect.Direction.ToLower() == "right" || effect.Direction.ToLower() == "down" || effect.Direction.ToLower() == "clock")
                                WaveToggle.IsChecked = true;
                            else
                                WaveToggle.IsChecked = false;
                        }
                        else
                        {
                            effect = new LightingEffects();
                            effect.Effect = EffectType.Wave.ToString().ToLower();
                            WaveToggle.IsChecked = defaults.Wave_check;
                            // The toggle state maps to a direction word by layout: checked gives
                            // right, down or clock, and unchecked gives left, up or anticlock.
                            if (direction_type == "leftright")
                                effect.Direction = WaveToggle.IsChecked.Value ? "right" : "left";
                            else if (direction_type == "updown")
                                effect.Direction = WaveToggle.IsChecked.Value ? "down" : "up";
                            else if (direction_type == "clockanticlock")
                            {
                                // Left-right and up-down rely on the style SetWaveDirectionToggle
                                // has already applied. For example, with direction_type "updown"
                                // and Wave_check false, Direction becomes "up". With an empty
                                // direction_type, Direction stays unset.
                                this.WaveToggle.Style = (Style)res["RzDirectionToggleButton.Circular"];
                                WavesStack.Visibility = Visibility.Visible;
                                direction_type = "clockanticlock";
                                effect.Direction = WaveToggle.IsChecked.Value ? "clock" : "anticlock";
                            }
                        }
                    }
                    // The effect is pushed to the device only when the chosen entry differs from
                    // the one last applied, and not when a mousepad lacks a mouse. Reselecting the
                    // same entry only refreshes the panel. selectedEffectType is then set to the
                    // localized name of what was sent, so the check holds on the next call.
                    if (selectedEffectType != ((ComboBox)sender).SelectedValue.ToString() & allowExecuteCommandToServer)
                    {
                        effect.Devices.Clear();
                        effect.Devices.Add(deviceinfo);
                        effect.Profiles.Clear();
                        effect.Profiles.Add(GetSetProfile);
                        effectsClient.Set(effect);
                        selectedEffectType = effect.Effect == "spectrum" ? UtilityFunctions.GetLocalizedValue(EffectType.Spectrum) : Application.Current.TryFindResource(UtilityFunctions.UppercaseFirst(effect.Effect)) as String;
                    }
                    callfromSelectionChange = false;

                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
                }
                finally
                {
                    callfromSelectionChange = false;
                }
                // Runs after the new effect is in place, so the apply-to-all button reflects the
                // effect just chosen.
                IsSyncEffectEnabled();
                if (e != null)
                    e.Handled = true;
            }
            
       }

        /// <summary>
        /// Transparent is stored as a blank colour with no RGB. Any other colour keeps only R, G
        /// and B, and its alpha is dropped.
        /// </summary>
        private RzColor ColorToRzColor(Color clr)
        {
            var color = new RzColor();
            if (clr != Colors.Transparent)
            {
                color.Red = clr.R;
                color.Blue = clr.B;
                color.Green = clr.G;
            }
            else
            {
                color.IsBlank = true;
            }
            return color;
        }

        /// <summary>
        /// Blank becomes Transparent. Otherwise alpha is forced to 255; for example Red 10, Green
        /// 20, Blue 30 gives an opaque #FF0A141E.
        /// </summary>
        private Color RzColorToColor(RzColor rzClr)
        {
            var color = new Color();
            if (rzClr.IsBlank == false)
            {
                color.R = rzClr.Red;
                color.B = rzClr.Blue;
                color.G = rzClr.Green;
                color.A = 255;
            }
            else
            {
                color = Colors.Transparent;
            }
            return color;
        }

        /// <summary>
        /// Sets the baseline that every effect branch builds on. ShowTransparent is turned off here
        /// and turned on again only by the Breathing and Starlight branches, so only those two
        /// offer a transparent colour.
        /// </summary>
        private void ShowDefaultPanel()
        {
            btnChroma.Visibility = Visibility.Visible;
            ChromaText.Visibility = Visibility.Visible;
            FirstColorStack.Visibility = Visibility.Collapsed;
            SecondColorStack.Visibility = Visibility.Collapsed;
            DisplayCheckBox.Visibility = Visibility.Collapsed;
            SliderStack.Visibility = Visibility.Collapsed;
            WavesStack.Visibility = Visibility.Collapsed;
            ColorPicker1.ShowTransparent = false;
            ColorPicker2.ShowTransparent = false;
            this.MessageForMousePadWhenNoMouseDetected.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Maps slider positions 1, 2 and 3 to "short", "medium" and "long". Any other text leaves
        /// Duration unchanged. The slider snaps to whole ticks between 1 and 3, so
        /// NewValue.ToString() gives "1", "2" or "3".
        /// </summary>
        private void AssignDuration(string value)
        {
            switch (value)
            {
                case "1":
                    {
                        effect.Duration = "short";
                    }
                    break;
                case "2":
                    {
                        effect.Duration = "medium";
                    }
                    break;
                case "3":
                    {
                        effect.Duration = "long";
                    }
                    break;
            }
        }

        /// <summary>
        /// Inverse of AssignDuration. An unknown or null duration leaves the slider where it is.
        /// </summary>
        private void AssignValueDuration(string value, Slider slider)
        {
            switch (value)
            {
                case "short":
                    {
                        slider.Value = 1;
                    }
                    break;
                case "medium":
                    {
                        slider.Value = 2;
                    }
                    break;
                case "long":
                    {
                        slider.Value = 3;
                    }
                    break;
            }
        }

        /// <summary>
        /// Setting SelectedIndex raises SelectionChanged only when the index actually changes, so
        /// calling this while index 3 is already selected does nothing.
        /// </summary>
        public void SetDefaultEffect()
        {
            // Index 3 refers to the position in the sorted, localized list, so which effect this
            // selects depends on the language.
            ddlEffetcs.SelectedIndex = 3;
        }

        /// <summary>
        /// Only Breathing and Starlight store this colour in defaults. For any other effect the
        /// defaults file is still rewritten, with its values unchanged.
        /// </summary>
        private void breathingColorPicker2_ColorChanged(object sender, CustomColorPicker.ColorSelectedEventArgs e)
        {
            if (effect != null)
            {
                if (effect.Effect == "breathing")
                {
                    defaults.Breathing_Color2 = e.Color;
                }
                else if (effect.Effect == "starlight")
                {
                    defaults.Starlight_Color2 = e.Color;
                }
                SaveUserDefaults();
                // Picker 2 only feeds the second colour, so this assumes effect has two colours
                // (Breathing, Starlight, Watches).
                effect.Colors[1] = ColorToRzColor(e.Color);
                if (e.Color == Colors.Transparent)
                {
                    effect.Colors[1].IsBlank = true;
                }             
                // During a programmatic selection change, the values are kept and saved, but the
                // Set is left to the selection handler.
                if(!callfromSelectionChange)
                    effectsClient.Set(effect);
            }
        }

        /// <summary>
        /// Static, Breathing, Ripple, Reactive and Starlight each have their own remembered first
        /// colour. Other effects, such as Watches, change only the colour that is sent.
        /// </summary>
        private void breathingColorPicker1_ColorChanged(object sender, CustomColorPicker.ColorSelectedEventArgs e)
        {
            if (effect != null)
            {
                if (effect.Effect == "static")
                {
                    defaults.Static_Color = e.Color;
                }
                else if (effect.Effect == "breathing")
                {
                    defaults.Breathing_Color1 = e.Color;
                }
                else if (effect.Effect == "ripple")
                {
                    defaults.Ripple_Color = e.Color;
                }
                else if (effect.Effect == "reactive")
                {
                    defaults.Reactive_Color = e.Color;
                }
                else if (effect.Effect == "starlight")
                {
                    defaults.Starlight_Color1 = e.Color;
                }
                SaveUserDefaults();
                effect.Colors[0] = ColorToRzColor(e.Color);
                if (e.Color == Colors.Transparent)
                {
                    effect.Colors[0].IsBlank = true;
                }               
                if(!callfromSelectionChange)
                    effectsClient.Set(effect);
            }
        }

        /// <summary>
        /// The cast to uint drops any fraction, and the slider runs from 1 to 3. The duration word
        /// is written to the effect whatever the effect is; for example, 3 writes "long".
        /// </summary>
        private void ReactiveDurationSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (effect != null)
            {
                if (effect.Effect == "reactive")
                {
                    defaults.Reactive_Duration = (uint)e.NewValue;
                }
                else if (effect.Effect == "starlight")
                {
                    defaults.Starlight_Duration = (uint)e.NewValue;
                }
                SaveUserDefaults();
                AssignDuration(e.NewValue.ToString());        
                if(!callfromSelectionChange)
                    effectsClient.Set(effect);
            }
        }

        /// <summary>
        /// The direction word depends on direction_type from SetWaveDirectionToggle. When that is
        /// empty, Direction is unchanged, but the toggle state is still saved and the effect is
        /// still sent.
        /// </summary>
        private void WaveToggle_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (effect != null)
                {                    
                    // The toggle is disabled while Set runs, so that quick repeat clicks cannot
                    // queue conflicting directions. The catch block re-enables it too.
                    WaveToggle.IsEnabled = false;
                    if (direction_type == "leftright")
                        effect.Direction = WaveToggle.IsChecked.Value ? "right" : "left";
                    else if (direction_type == "updown")
                        effect.Direction = WaveToggle.IsChecked.Value ? "down" : "up";
                    else if (direction_type == "clockanticlock")
                        effect.Direction = WaveToggle.IsChecked.Value ? "clock" : "anticlock";
                    defaults.Wave_check = WaveToggle.IsChecked.Value;
                    SaveUserDefaults();
                    if(!callfromSelectionChange)
                        effectsClient.Set(effect);
                    WaveToggle.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                WaveToggle.IsEnabled = true;
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Message: " + Environment.NewLine + ex.Message);
            }
        }

        /// <summary>
        /// Turning random on disables both pickers, because fixed colours do not apply while random
        /// colours are in use.
        /// </summary>
        private void DisplayCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (effect != null)
            {
                ColorPicker1.IsEnabled = false;
                ColorPicker2.IsEnabled = false;
                if (effect.Effect == "breathing")
                {
                    defaults.Breathing_IsRandom = true;
                }
                else if (effect.Effect == "starlight")
                {
                    defaults.Starlight_IsRandom = true;
                }
                SaveUserDefaults();
                effect.RandomColor = true;
                if(!callfromSelectionChange)
                    effectsClient.Set(effect);
            }
        }

        /// <summary>
        /// Writes Starlight_IsRandom whatever the current effect is, and leaves the pickers'
        /// enabled state untouched.
        /// </summary>
        private void DisplayCheckBoxStarlight_Checked(object sender, RoutedEventArgs e)
        {
            if (effect != null)
            {
                defaults.Starlight_IsRandom = true;
                SaveUserDefaults();
                effect.RandomColor = true;
                if(!callfromSelectionChange)
                    effectsClient.Set(effect);
            }
        }

        /// <summary>
        /// Turning random off enables both pickers again and stores false for Breathing or
        /// Starlight.
        /// </summary>
        private void DisplayCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (effect != null)
            {
                ColorPicker1.IsEnabled = true;
                ColorPicker2.IsEnabled = true;
                if (effect.Effect == "breathing")
                {
                    defaults.Breathing_IsRandom = false;
                }
                else if (effect.Effect == "starlight")
                {
                    defaults.Starlight_IsRandom = false;
                }
                SaveUserDefaults();
                effect.RandomColor = false;
                if(!callfromSelectionChange)
                    effectsClient.Set(effect);
            }
        }

        /// <summary>
        /// Like the Checked variant, this writes the Starlight default whatever the current effect
        /// is.
        /// </summary>
        private void DisplayCheckBoxStarlight_Unchecked(object sender, RoutedEventArgs e)
        {
            if (effect != null)
            {
                defaults.Starlight_IsRandom = false;
                SaveUserDefaults();
                effect.RandomColor = false;
                if(!callfromSelectionChange)
                    effectsClient.Set(effect);
            }
        }

        /// <summary>
        /// Swallows wheel input so that scrolling over the panel cannot move the slider. Each move
        /// would save defaults and send a Set.
        /// </summary>
        private void Slider_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
        }

        private void btnChroma_Click(object sender, RoutedEventArgs e)
        {
            var button = btnChroma;
            // chromaEllipse is looked up in the button's template. The animation below turns it
            // from 0 to 360 degrees in 0.33 s, repeated 3 times, which gives about one second of
            // spinning.
            var ellipse = button.Template.FindName("chromaEllipse", btnChroma) as Ellipse;
            var rotate = new RotateTransform();
            ellipse.RenderTransform = rotate;
            ellipse.RenderTransformOrigin = new System.Windows.Point(0.5, 0.5);
            var animation = new System.Windows.Media.Animation.DoubleAnimation(0.0, 360.0, TimeSpan.FromSeconds(0.33));
            animation.RepeatBehavior = new System.Windows.Media.Animation.RepeatBehavior(3.0);
            rotate.BeginAnimation(RotateTransform.AngleProperty, animation);
          // The current effect is cloned so that filling in every device and profile below leaves
          // this control's own effect with only the current device.
          var effectToApply = effect.Clone();
            effectToApply.Devices.Clear();
            effectToApply.Profiles.Clear();
            // Only plugged devices that the library or the device instance marks as studio-capable
            // are considered.
            foreach (var plugedDevice in ApplicationSetting.GetApplicationSettingInstance().PlugedDevices)
            {
                _deviceInstance = DeviceHelper.GetDeviceInstance(plugedDevice);
                // Example: effect "reactive" on a mousepad whose library list is [static]. The
                // list gets "reactive" added, so the device passes the library check, and it also
                // passes the second check if its own list is empty.
                if (LightingEffectsList.Instance().IsChromaEnabledDevice(plugedDevice) || _deviceInstance.IsChromaEnabled)
                {
                    var supported = _deviceInstance.SupportedEffects;
                    var supportedEffects = LightingEffectsList.Instance().GetSupportedEffects(new List<Device> {plugedDevice});
                    if (plugedDevice.Type == Convert.ToUInt32(ProductType.Mousepad) || plugedDevice.Type == Convert.ToUInt32(ProductType.Headset))
                    {
                        if (supportedEffects.Any() && !supportedEffects.Contains("reactive"))
                            supportedEffects.Add("reactive");
                    }
                    // An empty list from either source imposes no restriction. A device is skipped
                    // only when a non-empty list lacks the effect.
                    if (supportedEffects.Any() && !supportedEffects.Contains(effectToApply.Effect)) continue;
                    if (supported.Any() && !supported.Contains(effectToApply.Effect)) continue;
                    effectToApply.Device = UtilityFunctions.ConvertDevice(plugedDevice);
                    effectToApply.Devices.Add(UtilityFunctions.ConvertDevice(plugedDevice));
                    // Each device gets its own active profile, so the effect lands in the profile
                    // that device is using.
                    var profile = new ProfileControllerClient().GetActiveProfileByDeviceHandle(plugedDevice.Handle);
                    effectToApply.Profiles.Add(profile);
                }
            }
            // A single Set carries every matching device. If none matched, the clone is sent with
            // empty device and profile lists.
            effectsClient.Set(effectToApply);
        }

        /// <summary>
        /// Public, and casts DataContext to LightingModel, so a data context must be set before
        /// this is called.
        /// </summary>
        public void ResetIsBrightnessControlEnable(bool chromaEnabled)
        {
            // Only the "none" effect with the studio off disables the display-off lighting option.
            // Every other case enables it.
            if (chromaEnabled == false && effect != null && effect.Effect == "none")
                ((LightingModel)this.DataContext).IsSwitchOffLightingWhenDisplayOffEnabled = false;
            else
                ((LightingModel)this.DataContext).IsSwitchOffLightingWhenDisplayOffEnabled = true;
        }

        /// <summary>
        /// Finds the main tab menu through the parent window and switches its current plugin. Name
        /// is the upper-cased resource text for the module constant. Type is the first key whose
        /// value is 21, or the default value when there is none.
        /// </summary>
        private void btnChromaStudio_Click(object sender, RoutedEventArgs e)
        {
            var tabmenuvm=(TabMenuVM)((TabMenu)Window.GetWindow(this).FindName("MainTabMenu")).DataContext;
            tabmenuvm.CurentPlugin = new PluginModel() { Name = Application.Current.TryFindResource(Constants.IXTELIN_CHROMA_MODULE).ToString().ToUpper(), PluginCode = Constants.IXTELIN_CHROMA_MODULE, Type = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 21).Select(p => p.Key).FirstOrDefault() };
        }

        private void LightPacsCmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_isCallFromSignalR)
            {
                e.Handled = true;
                return;
            }
            // A light pack is a LightingEffects object and is sent whole through Set. A cleared
            // selection gives null, and then the event is only marked handled.
            var lightPac = ((ComboBox)sender).SelectedItem as LightingEffects;
            if (lightPac != null)
            {

                var currentPacId = ApplicationSetting.GetApplicationSettingInstance().SelectedLightingPac;

                // A pack is sent only when it differs from the one already recorded, so
                // reselecting the active pack does nothing.
                if (!lightPac.Guid.Equals(currentPacId))
                {
                    ApplicationSetting.GetApplicationSettingInstance().SelectedLightingPac = lightPac.Guid;
                    var client = new LightingEffectsClient();
                    client.Set(lightPac);
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// The whole defaults object is rewritten on every single change made by the user.
        /// </summary>
        void SaveUserDefaults()
        {
            XmlSerializer ser = new XmlSerializer(defaults.GetType());
            using (XmlWriter writer = XmlWriter.Create(UtilityFunctions.GetBaseDirectoryPath() + @"\..\Ixtelin.Welbevia.CommonResources\Settings\QuickEffectUserValues.xml"))
            {
                ser.Serialize(writer, defaults);
            }
        }

        /// <summary>
        /// Hovering opens the tooltip to the left of helpBtn, and leaving closes it. A mouse-up
        /// opens it in the same way.
        /// </summary>
        private void helpBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Left;
        }

        private void helpBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            HelpBtnTooltip.IsOpen = false;
        }

        private void helpBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Left;
        }

        /// <summary>
        /// The Loaded handler's header selection also raises this handler, so the studio setting is
        /// written back with the value just read.
        /// </summary>
        private async void listEffects_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listbox = sender as ListBox;
            if(listbox==null || listbox.SelectedItem == null)
                return;
            
            var isChromeStudioEnabled = false;
            // The list items are the resource keys "QuickEffectsHeader" and "ChromaEffectsHeader"
            // added in the constructor, so the comparison is against the key and not the shown
            // text.
            if (listbox.SelectedItem.Equals("QuickEffectsHeader"))
            {
                this.contentGrid.Visibility = Visibility.Visible;
                this.stkChromaStudio.Visibility = Visibility.Collapsed;
                this.stkInstallChromaStudio.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.contentGrid.Visibility = Visibility.Collapsed;
                if (_isChromaInstalled)
                {
                    this.stkChromaStudio.Visibility = Visibility.Visible;
                    this.stkInstallChromaStudio.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.stkChromaStudio.Visibility = Visibility.Collapsed;
                    this.stkInstallChromaStudio.Visibility = Visibility.Visible;
                }
                // Both pack controls are enabled each time the studio header is chosen.
                LightPacsCmb.IsEnabled = btnChromaStudio.IsEnabled = true;
                isChromeStudioEnabled = true;
                RefreshConnectedChromaDevices(); 
            }

            // Both the studio flag and the last-effect flag are persisted whenever the user
            // switches between the two headers.
            await OnOffAdvancedLighting(isChromeStudioEnabled);
        }

        /// <summary>
        /// Both service flags are set to the same value, one after the other. The second call
        /// starts only after the first completes.
        /// </summary>
        private async Task OnOffAdvancedLighting(bool value)
        {
            var client = new LightingEffectsClient();
            await client.SetEnableChromaStudio(value);
            await client.SetLastEffect(value);
        }

        private void RefreshConnectedChromaDevices()
        {
            // Does nothing while the studio panel is hidden. The list is rebuilt when that panel
            // is shown.
            if (this.stkChromaStudio.Visibility != Visibility.Visible) return;
                List<string> chromaenabelDevices = new List<string>();
                foreach (var pluggedDevice in ApplicationSetting.GetApplicationSettingInstance().PlugedDevices)
                {
                       // This local variable hides the _deviceInstance field, so refreshing the
                       // list leaves the field unchanged. For example, a device with product 5 and
                       // edition 1 is listed as "5_1".
                       var _deviceInstance = DeviceHelper.GetDeviceInstance(pluggedDevice);
                        if (LightingEffectsList.Instance().IsChromaEnabledDevice(pluggedDevice) || _deviceInstance.IsChromaEnabled) 
                        chromaenabelDevices.Add(pluggedDevice.Product_ID+"_"+pluggedDevice.Edition_ID);
                }
            // The connected-device list appears only when more than one studio-capable device is
            // plugged in. Entries are "ProductID_EditionID".
            stkConnectedDevices.Visibility = chromaenabelDevices.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
            if (stkConnectedDevices.Visibility==Visibility.Visible)
            {
                listDevices.ItemsSource = chromaenabelDevices; 
                
            }

        }

        /// <summary>
        /// Switches the main tab menu to the plugin whose key maps to 0, using that key for both
        /// PluginCode and Type. It then sets SelectedTab to 1 on the content shown in
        /// pluginContent.
        /// </summary>
        private void btnChromaInstall_Click(object sender, RoutedEventArgs e)
        {
            var parentWindow = Window.GetWindow(this);
            var tabmenuvm = (TabMenuVM)((TabMenu)parentWindow.FindName("MainTabMenu")).DataContext;
            tabmenuvm.CurentPlugin = new PluginModel() { Name = Application.Current.TryFindResource("topBarSynapse").ToString().ToUpper(), PluginCode = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 0).Select(p => p.Key).FirstOrDefault(), Type = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 0).Select(p => p.Key).FirstOrDefault() };
            ((CommonNavigationalPropertiesInterface)((ContentControl)parentWindow.FindName("pluginContent")).Content).SelectedTab = 1; 

        }
    }
}
