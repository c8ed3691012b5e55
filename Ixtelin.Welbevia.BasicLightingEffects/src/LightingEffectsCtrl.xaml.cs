/*
 * A WPF user control that lets the user pick a basic lighting effect for the current device and
 * sends that choice through a lighting-effects client. Construction merges the culture's string
 * resources, loads saved quick-effect defaults from an XML settings file and subscribes to theme
 * and language changes. The first Loaded runs OnLoad, which copies the current device into a
 * contract Device and then fills the effects drop-down on the dispatcher from the device
 * instance's supported effects. Picking an entry rebuilds the single effect held in the shared
 * effect object and sends it when it differs from the last one sent. Unloaded and Reloaded detach
 * and reattach the device-collection and theme subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Contract.BasicLightingEffectsLib;
using Contract.Common;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.CustomColorControl;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;
using System.Xml;
using System.Xml.Serialization;
using EffectType = Ixtelin.Welbevia.Common.EffectType;
using WaveDirection = Ixtelin.Welbevia.Common.WaveDirection;

namespace Ixtelin.Welbevia.BasicLightingEffects
{
    /// <summary>
    /// Interaction logic for LightingEffects.xaml
    /// </summary>
    public partial class LightingEffectsCtl : UserControl
    {
        /// <summary>
        /// Device last passed to SetandLoadDevice. SetWaveDirectionToggle returns early while it is
        /// null, and the selection handler converts it to look up the device instance.
        /// </summary>
        private DeviceInfo objDevice;
        /// <summary>
        /// Direction-toggle style dictionary, loaded again on theme change, on first load and
        /// inside SetWaveDirectionToggle, so styles are always taken from the current load.
        /// </summary>
        private ResourceDictionary res;
        /// <summary>
        /// Holds "updown", "leftright" or "clockanticlock" once SetWaveDirectionToggle picks a
        /// style. The selection handler clears it, and the device-instance fallback in
        /// SetWaveDirectionToggle runs only while it is empty.
        /// </summary>
        private string direction_type = string.Empty;
        private Stopwatch sw = new Stopwatch();
        private LightingEffectsClient effectsClient;
        /// <summary>
        /// Request and response object shared by FillEffectsList, which fills it through
        /// GetBasicLighting, and the selection handler, which replaces its Effects and sends it. It
        /// must be filled before a selection is handled.
        /// </summary>
        private Contract.BasicLightingEffectsLib.BasicLightingEffects effect = null;
        /// <summary>
        /// Contract copy of the device, written field by field in SetandLoadDevice and attached to
        /// effect before every get and send.
        /// </summary>
        private Contract.Common.Device deviceinfo;
        /// <summary>
        /// Localized name of the effect last read from the client or last sent. The selection
        /// handler sends only when the new selection text differs from it, so re-selecting the same
        /// entry sends nothing.
        /// </summary>
        private string selectedEffectType;
        /// <summary>
        /// True while the selection handler is building an effect, and set back to false after a
        /// send attempt that does not throw.
        /// </summary>
        private bool callfromSelectionChange = false;
        /// <summary>
        /// Quick-effect defaults. The constructor replaces the new instance with the values read
        /// from the settings file, and SaveUserDefaults writes it back to that file.
        /// </summary>
        QuickEffectDefaults defaults;
        private DeviceInstance _deviceInstance;
        private bool m_IsWirelessMouseConnected;
        /// <summary>
        /// Profile attached to effect on every get and send. OnLoad sets it from the active
        /// profile, and FillEffectsList does nothing while it is null.
        /// </summary>
        public Profile GetSetProfile { get; set; }

        public LightingEffectsCtl()
        {
            sw.Start();
            InitializeComponent();
            defaults = new QuickEffectDefaults();
            Loaded += LightingEffects_Loaded;
            Unloaded += LightingEffectsCtl_Unloaded;
            effectsClient = new LightingEffectsClient();
            deviceinfo = new Contract.Common.Device();
            UtilityFunctions.ThemeChange += UtilityFunctions_ThemeChange;
            UtilityFunctions.LanguageChange += UtilityFunctions_LanguageChange;
            // The culture strings are merged before the settings file is read. A missing or
            // malformed settings file makes the constructor throw, because nothing here catches
            // the failure.
            SetLanguageDictionary();
            XmlSerializer xs = new XmlSerializer(defaults.GetType());
            using (XmlReader reader = XmlReader.Create(UtilityFunctions.GetBaseDirectoryPath() + "..\\Ixtelin.Welbevia.CommonResources\\Settings\\QuickEffectUserValues.xml"))
            {
                // The deserialized object replaces the defaults created above, so the constructed
                // instance only supplies the type for the serializer.
                defaults = (QuickEffectDefaults)xs.Deserialize(reader);
            }
        }

        /// <summary>
        /// Running OnLoad again refills the drop-down, so the entries are looked up again in the
        /// resources of the new language.
        /// </summary>
        public async void UtilityFunctions_LanguageChange()
        {
            await OnLoad();
        }

        void UtilityFunctions_ThemeChange(SynapseUiTheme obj)
        {
            // The dictionary is reloaded so toggle styles come from the theme now in force. The
            // toggle style is reapplied only while the wave panel is showing.
            res = Application.LoadComponent(
                        new Uri(
                            "/Ixtelin.Welbevia.CommonResources;component/Resources/ResourceStyles/Styles/RzSynapseDirectionToggle.xaml",
                            UriKind.RelativeOrAbsolute)) as ResourceDictionary;
            if (WavesStack.Visibility == Visibility.Visible)
            {
                SetWaveDirectionToggle();
            }
        }

        /// <summary>
        /// Picks the wave toggle style from a fixed set of product IDs first. Only when no ID
        /// matches and direction_type is still empty does it use the wave direction that the device
        /// instance reports. For example, product ID 515 gets the LeftRight style and "leftright".
        /// direction_type is not cleared here, so a value left from an earlier call stops the
        /// fallback.
        /// </summary>
        private void SetWaveDirectionToggle()
        {
            if (objDevice == null)
                return;
            _deviceInstance = DeviceHelper.GetDeviceInstance(UtilityFunctions.ConvertDevice(objDevice));
            res = Application.LoadComponent(
                        new Uri(
                            "/Ixtelin.Welbevia.CommonResources;component/Resources/ResourceStyles/Styles/RzSynapseDirectionToggle.xaml",
                            UriKind.RelativeOrAbsolute)) as ResourceDictionary;

            // Product IDs listed in these three groups take precedence over whatever direction the
            // device instance reports.
            if (objDevice.Product_ID == 68 || objDevice.Product_ID == 70 || objDevice.Product_ID == 96 || objDevice.Product_ID == 90 || objDevice.Product_ID == 89
                || objDevice.Product_ID == 100)
            {
                WaveToggle.Style = res["RzDirectionToggleButton.UpDown"] as Style;
                WavesStack.Visibility = Visibility.Visible;
                direction_type = "updown";
            }
            else if (objDevice.Product_ID == 515 || objDevice.Product_ID == 534 || objDevice.Product_ID == 545 || objDevice.Product_ID == 3844)
            {
                WaveToggle.Style = res["RzDirectionToggleButton.LeftRight"] as Style;
                WavesStack.Visibility = Visibility.Visible;
                direction_type = "leftright";
            }
            else if (objDevice.Product_ID == 76)
            {
                WaveToggle.Style = res["RzDirectionToggleButton.Circular"] as Style;
                WavesStack.Visibility = Visibility.Visible;
                direction_type = "clockanticlock";
            }
            // Fallback on the device instance's wave direction. Any other direction, through the
            // default case, leaves the toggle style and the panel visibility as they were.
            if (_deviceInstance != null && string.IsNullOrEmpty(direction_type))
            {
                switch (_deviceInstance.WaveDirection)
                {
                    case WaveDirection.LeftToRight:
                        {
                            WaveToggle.Style = res["RzDirectionToggleButton.LeftRight"] as Style;
                            WavesStack.Visibility = Visibility.Visible;
                            direction_type = "leftright";
                            break;
                        }
                    case WaveDirection.TopDown:
                        {
                            WaveToggle.Style = res["RzDirectionToggleButton.UpDown"] as Style;
                            WavesStack.Visibility = Visibility.Visible;
                            direction_type = "updown";
                            break;
                        }
                    case WaveDirection.ColockWise:
                        {
                            WaveToggle.Style = res["RzDirectionToggleButton.Circular"] as Style;
                            WavesStack.Visibility = Visibility.Visible;
                            direction_type = "clockanticlock";
                            break;
                        }
                    default:
                        break;
                }
            }
        }


        private void IsSyncEffectEnabled()
        {

        }




        /// <summary>
        /// Detaches the plugged-devices and theme handlers so a control that has been unloaded
        /// stops reacting. They are attached again when the control is loaded again.
        /// </summary>
        private void LightingEffectsCtl_Unloaded(object sender, RoutedEventArgs e)
        {
            ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.CollectionChanged -= PlugedDevices_CollectionChanged;
            UtilityFunctions.ThemeChange -= UtilityFunctions_ThemeChange;
            // Removing the handler before adding it keeps exactly one Reloaded handler attached,
            // even if Unloaded fires twice with no Loaded in between.
            Loaded -= LightingEffectsCtl_Reloaded;
            Loaded += LightingEffectsCtl_Reloaded;
        }

        private void LightingEffectsCtl_Reloaded(object sender, RoutedEventArgs e)
        {
            // Reloaded removes itself, so it runs once per unload. It only restores the
            // subscriptions and does not run OnLoad, so the list is not refilled on reload.
            Loaded -= LightingEffectsCtl_Reloaded;
            ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.CollectionChanged += PlugedDevices_CollectionChanged;
            UtilityFunctions.ThemeChange += UtilityFunctions_ThemeChange;
        }
        public bool IsApplyAllEnabled
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Handles the Loaded event of the LightingEffects control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private async void LightingEffects_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded is detached first, so the setup below runs once even if the control is
            // unloaded and loaded again. The CollectionChanged subscription removed in Unloaded
            // is added back by the handler that Unloaded attaches.
            try
            {
                Loaded -= LightingEffects_Loaded;
                await OnLoad();
                res = Application.LoadComponent(
                       new Uri(
                           "/Ixtelin.Welbevia.CommonResources;component/Resources/ResourceStyles/Styles/RzSynapseDirectionToggle.xaml",
                           UriKind.RelativeOrAbsolute)) as ResourceDictionary;
                // The device-collection subscription is attached only after OnLoad completes, so
                // plugged-device changes made while the list is being filled are not handled here.
                ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.CollectionChanged += PlugedDevices_CollectionChanged;
            }
            catch (Exception ex)
            {
                // Logs the current device name together with the exception text. The failure does
                // not leave the handler.
                RzLogger.WriteLogs(
                    "Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name +
                    Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Converts the application's current device. A product ID of zero or less stops the method
        /// before the profile or the list is touched. Otherwise it refreshes the device instance,
        /// takes the active profile and loads the device, which fills the drop-down.
        /// </summary>
        public async Task OnLoad()
        {
            
            var currentdevice = UtilityFunctions.ConvertDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);
            if (currentdevice.Product_ID <= 0) return;
            _deviceInstance = DeviceHelper.GetDeviceInstance(currentdevice);
            IsSyncEffectEnabled();
            GetSetProfile = ApplicationSetting._instance.ActiveProfile;
            await SetandLoadDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);
            
        }

        private void PlugedDevices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A change in plugged devices re-runs the selection handler with null arguments. This
            // resets the panels and the chroma visibility for the current entry, and it sends only
            // if that entry differs from selectedEffectType.
            IsSyncEffectEnabled();
            try
            {
                ddlEffetcs_SelectionChanged(ddlEffetcs, null);
            }
            catch (Exception ex)
            {
                // The format places the two newlines at positions 1 and 2 and the stack trace at
                // position 3, so only the stack trace is logged, without the exception message.
                RzLogger.WriteLogs(string.Format("Device Name: {0} {1} Exception: {2}{3}",
                    ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name, System.Environment.NewLine, Environment.NewLine, ex.StackTrace));
            }
        }



        /// <summary>
        /// BeginInvoke queues FillEffectsList on the UI dispatcher. Awaiting the returned operation
        /// waits until the list has actually been filled.
        /// </summary>
        private async Task AssignEffects()
        {
            await Dispatcher.BeginInvoke(new Action(FillEffectsList));
        }

        /// <summary>
        /// Does nothing until both DataContext and the profile are set. It asks the client for the
        /// device's current lighting, builds the localized list of entries, binds it to the
        /// drop-down and selects the entry matching the first effect the client returned.
        /// </summary>
        private void FillEffectsList()
        {
            if (DataContext == null)
            {
                return;
            }
            if (GetSetProfile == null)
            {
                return;
            }
            List<string> effectslist = new List<string>();
            // A new effect object is created on each fill. The profile is assigned again after
            // GetBasicLighting, so effect carries this control's profile whatever the by-ref call
            // leaves in it.
            effect = new Contract.BasicLightingEffectsLib.BasicLightingEffects();
            effect.Device = deviceinfo;
            effect.Profile = GetSetProfile;
            effectsClient.GetBasicLighting(ref effect);
            effect.Profile = GetSetProfile;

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

            // Entries come from the device instance's supported effect names. "spectrum" maps to
            // the "Spectrum" resource, and any other name maps to its resource key with the first
            // letter uppercased, so "breathing" is looked up as "Breathing".
            if (!effectslist.Any())
            {
                _deviceInstance.SupportedEffects.ForEach(p =>
                {
                    if (p == "spectrum")
                    {
                        effectslist.Add((string)Application.Current.TryFindResource("Spectrum"));
                    }
                    else
                    {
                        effectslist.Add((string)Application.Current.TryFindResource(UtilityFunctions.UppercaseFirst(p)));
                    }
                });
                // After sorting, "None" is moved to the end of the list.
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
            // "None" is then removed from the entries shown, whatever its position.
            effectslist.Remove(Application.Current.TryFindResource("None").ToString());

            # region Reactive for mice
            // Mouse device types always offer Reactive. It is added only if missing and the list
            // is sorted again. Type is compared with each ProductType value converted to UInt16.
            if (ApplicationSetting._instance.CurrentDevice.Type == Convert.ToUInt16(ProductType.Mouse) || ApplicationSetting._instance.CurrentDevice.Type == Convert.ToUInt16(ProductType.Mice) )
            {
                if (!effectslist.Contains((string)Application.Current.TryFindResource("Reactive")))
                {
                    effectslist.Add((string)Application.Current.TryFindResource("Reactive"));
                }
                effectslist.Sort();
            }
            #endregion
            // If replacing the items clears the selection, SelectionChanged sees a null
            // SelectedValue and does nothing.
            ddlEffetcs.ItemsSource = effectslist;
            effect.Device = deviceinfo;
            // Selects the entry that matches the device's first current effect. Because
            // selectedEffectType is set to that same text first, the selection made below does not
            // send the effect back to the device.
            if (effect != null && effect.Effects != null && effect.Effects.Count > 0)
            {
                // The name "spectrum" maps to the localized SpectrumCycling text. Any other name
                // is looked up as a resource key with an uppercased first letter, so "static"
                // becomes "Static".
                selectedEffectType = effect.Effects[0].Effect == "spectrum" ? UtilityFunctions.GetLocalizedValue(EffectType.SpectrumCycling) : (string)Application.Current.TryFindResource(UtilityFunctions.UppercaseFirst(effect.Effects[0].Effect));
                int selectedindex = effect.Effects[0].Effect == "spectrum" ? ddlEffetcs.Items.IndexOf(UtilityFunctions.GetLocalizedValue(EffectType.SpectrumCycling)) : ddlEffetcs.Items.IndexOf(selectedEffectType);
                // An index of -1 means the current effect is not in the list, so the
                // SpectrumCycling entry is chosen instead.
                if (selectedindex == -1)
                {
                    ddlEffetcs.SelectedItem = UtilityFunctions.GetLocalizedValue(EffectType.SpectrumCycling);
                }
                else if (selectedindex == ddlEffetcs.SelectedIndex)
                {
                    ddlEffetcs_SelectionChanged(ddlEffetcs, null);
                }
                else
                {
                    // Changing the index raises SelectionChanged, which rebuilds the effect for
                    // that entry.
                    ddlEffetcs.SelectedIndex = selectedindex;
                }

            }
        }


        void HelpBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Sets and loads the device.
        /// </summary>
        /// <param name="objDevice">Device Info</param>
        public async Task SetandLoadDevice(DeviceInfo objDevice)
        {
            // The shared deviceinfo instance is updated in place rather than replaced, so any
            // effect that already refers to it sees the new values. The list is filled only after
            // every field has been copied.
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
        /// Resets the quick effect defaults.
        /// </summary>
        public void ResetQuickEffectDefaults()
        {
            // A transparent second colour corresponds to a blank colour in ColorToRzColor.
            ColorPicker1.Color = Colors.Green;
            WaveToggle.IsChecked = true;
            ColorPicker2.Color = Colors.Transparent;
        }

        /// <summary>
        /// Sets the language dictionary
        /// </summary>
        private void SetLanguageDictionary()
        {
            try
            {
                string currentCulture = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture;
                // An empty culture adds no dictionary, leaving whatever strings the application
                // already provides.
                if (!string.IsNullOrEmpty(currentCulture))
                {
                    string uriString = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources." + currentCulture + ".xaml";
                    ResourceDictionary resourceDictionary = new ResourceDictionary();
                    resourceDictionary.Source = new Uri(uriString, UriKind.Absolute);
                    // The dictionary is merged into this control's own Resources, so lookups made
                    // from this control and its children find these strings.
                    this.Resources.MergedDictionaries.Add(resourceDictionary);
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs(
                    "Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name +
                    Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Handles the SelectionChanged event of the DdlEffetcs control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private async void ddlEffetcs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null SelectedValue, which is what a cleared selection gives, is ignored
            // completely, including the sync check below.
            if (ddlEffetcs.SelectedValue != null)
            {
                try
                {
                    callfromSelectionChange = true;
                    // Panels are reset to their defaults before the DataContext check, so they are
                    // reset even when nothing is sent.
                    ShowDefaultPanel();
                    if (DataContext == null)
                    {
                        return;
                    }
                    var _isBrightnessControlEnable = true;
                    ((LightingModel)DataContext).IsSwitchOffLightingWhenDisplayOffEnabled = true;
                    var obj = ddlEffetcs.SelectedValue.ToString();
                    // Clearing direction_type lets a later SetWaveDirectionToggle call choose a
                    // direction afresh.
                    direction_type = string.Empty;
                    _deviceInstance = DeviceHelper.GetDeviceInstance(UtilityFunctions.ConvertDevice(objDevice));
                    // ShowDefaultPanel has just made the chroma controls visible, so they are
                    // collapsed again here for devices without chroma.
                    if (!_deviceInstance.IsChromaEnabled)
                    {
                        btnChroma.Visibility = Visibility.Collapsed;
                        ChromaText.Visibility = Visibility.Collapsed;
                    }
                    BasicLightingEffect newLightingEffect = null;

                    // Breathing is sent with green and a blank second colour. Every branch first
                    // clears effect.Effects, so exactly one effect is sent.
                    if (obj == UtilityFunctions.GetLocalizedValue(EffectType.Breathing))
                    {
                        effect.Effects.Clear();
                        newLightingEffect = new BasicLightingEffect();
                        newLightingEffect.Effect = EffectType.Breathing.ToString().ToLower();
                        newLightingEffect.Colors.Add(new RzColor { Red = 0, Green = 255, Blue = 0, IsBlank = false });
                        newLightingEffect.Colors.Add(new RzColor() { IsBlank = true });
                        effect.Effects.Add(newLightingEffect);
                    }
                    else if (obj == UtilityFunctions.GetLocalizedValue(EffectType.Static))
                    {
                        effect.Effects.Clear();
                        newLightingEffect = new BasicLightingEffect();
                        newLightingEffect.Effect = EffectType.Static.ToString().ToLower();
                        newLightingEffect.Colors.Add(new RzColor { Red = 0, Green = 255, Blue = 0, IsBlank = false });
                        effect.Effects.Add(newLightingEffect);
                    }
                    else
                    {
                        // Any other entry (Spectrum, Wave, Reactive, ...) is sent under the
                        // effect name whose localized text it shows, with the same green colour.
                        effect.Effects.Clear();
                        newLightingEffect = new BasicLightingEffect();
                        // Finds the first EffectType whose localized text equals the selected text
                        // and sends its lowercased name. An entry showing the SpectrumCycling text
                        // is therefore sent as "spectrumcycling". If no name matches, First throws
                        // and the catch logs the failure, with effect.Effects already cleared.
                        newLightingEffect.Effect = Enum.GetValues(typeof(EffectType)).Cast<EffectType>().First(t => UtilityFunctions.GetLocalizedValue(t) == obj).ToString().ToLower();
                        newLightingEffect.Colors.Add(new RzColor { Red = 0, Green = 255, Blue = 0, IsBlank = false });
                        effect.Effects.Add(newLightingEffect);
                    }

                    // The effect is sent only when the selected text differs from the last effect
                    // read or sent. Both operands are bool, so & evaluates both of them.
                    if (selectedEffectType != ddlEffetcs.SelectedValue.ToString() & _isBrightnessControlEnable)
                    {
                        effect.Device = deviceinfo;
                        effect.Profile = GetSetProfile;
                        // selectedEffectType is recorded before the send. A failing send therefore
                        // still counts the entry as sent, and picking it again does not retry.
                        selectedEffectType = effect.Effects[0].Effect == "spectrum" ? UtilityFunctions.GetLocalizedValue(EffectType.SpectrumCycling) : (string)Application.Current.TryFindResource(UtilityFunctions.UppercaseFirst(effect.Effects[0].Effect));
                        effectsClient.SetBasicLightingEffect(effect);
                    }
                    callfromSelectionChange = false;
                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs(
                        "Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name +
                        Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
                }
                IsSyncEffectEnabled();
                // The event args are null when the handler is called directly, so Handled is set
                // only for real selection events.
                if (e != null)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Converts the color to rz color.
        /// </summary>
        /// <param name="clr">The CLR.</param>
        /// <returns><see cref="RzColor"/></returns>
        private RzColor ColorToRzColor(System.Windows.Media.Color clr)
        {
            // Colors.Transparent, which is compared on all four channels, becomes a blank colour.
            // Any other colour copies R, G and B and drops alpha, so (255,0,0) becomes Red 255,
            // Green 0, Blue 0.
            RzColor rzClr = new RzColor();
            if (clr != Colors.Transparent)
            {
                rzClr.Red = clr.R;
                rzClr.Blue = clr.B;
                rzClr.Green = clr.G;
            }
            else
            {
                rzClr.IsBlank = true;
            }
            return rzClr;
        }

        /// <summary>
        /// Converts the rz color to color.
        /// </summary>
        /// <param name="rzClr">The rz CLR.</param>
        /// <returns><see cref="Color"/></returns>
        private System.Windows.Media.Color RzColorToColor(RzColor rzClr)
        {
            // A blank colour becomes Colors.Transparent. Any other colour is made fully opaque
            // with alpha 255, so a round trip through ColorToRzColor loses any partial
            // transparency.
            System.Windows.Media.Color clr = new System.Windows.Media.Color();
            if (!rzClr.IsBlank)
            {
                clr.R = rzClr.Red;
                clr.B = rzClr.Blue;
                clr.G = rzClr.Green;
                clr.A = 255;
            }
            else
            {
                clr = Colors.Transparent;
            }

            return clr;
        }



        /// <summary>
        /// Shows the default panel.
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
            MessageForMousePadWhenNoMouseDetected.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Assigns the duration.
        /// </summary>
        /// <param name="value">duration value</param>
        private void AssignDuration(String value)
        {

        }

        /// <summary>
        /// Assigns the value duration.
        /// </summary>
        /// <param name="value">value.</param>
        /// <param name="slider">The slider.</param>
        private void AssignValueDuration(String value, Slider slider)
        {
            // "short", "medium" and "long" map to 1, 2 and 3. Any other string leaves the slider's
            // value unchanged.
            switch (value)
            {
                case "short":
                    slider.Value = 1;
                    break;
                case "medium":
                    slider.Value = 2;
                    break;
                case "long":
                    slider.Value = 3;
                    break;
            }
        }

        /// <summary>
        /// Sets the default effect.
        /// </summary>
        public void SetDefaultEffect()
        {
            // Selects the fourth entry of the sorted list, so which effect this is depends on the
            // effects the device supports and on the language.
            ddlEffetcs.SelectedIndex = 3;
        }

        /// <summary>
        /// Handles the ColorChanged event of the breathingColorPicker2 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="CustomColorPicker.ColorSelectedEventArgs"/> instance containing the event data.</param>
        private void breathingColorPicker2_ColorChanged(object sender, CustomColorPicker.ColorSelectedEventArgs e)
        {
        }

        /// <summary>
        /// Handles the ColorChanged event of the breathingColorPicker1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="CustomColorPicker.ColorSelectedEventArgs"/> instance containing the event data.</param>
        private void breathingColorPicker1_ColorChanged(object sender, CustomColorPicker.ColorSelectedEventArgs e)
        {
        }

        /// <summary>
        /// Handles the ValueChanged event of the reactiveDurationSlider control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedPropertyChangedEventArgs{System.Double}"/> instance containing the event data.</param>
        private void ReactiveDurationSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }



        /// <summary>
        /// Handles the Click event of the WaveToggle control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void WaveToggle_Checked(object sender, RoutedEventArgs e)
        {
          
        }

        /// <summary>
        /// Handles the Checked event of the DisplayCheckBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void DisplayCheckBox_Checked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Handles the Checked event of the DisplayCheckBoxStarlight control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void DisplayCheckBoxStarlight_Checked(object sender, RoutedEventArgs e)
        {
                       
        }

        /// <summary>
        /// Handles the Unchecked event of the DisplayCheckBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void DisplayCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
           
        }

        /// <summary>
        /// Handles the Unchecked event of the DisplayCheckBoxStarlight control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void DisplayCheckBoxStarlight_Unchecked(object sender, RoutedEventArgs e)
        {
           
        }

        /// <summary>
        /// Handles the PreviewMouseWheel event of the Slider control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseWheelEventArgs"/> instance containing the event data.</param>
        private void Slider_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true; // cancel the scroll
        }

        /// <summary>
        /// Handles the Click event of the btnChroma control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        
        private void btnChroma_Click(object sender, RoutedEventArgs e)
        {
            
        }

        /// <param name="chromaEnabled">if set to <c>true</c> [chroma enabled].</param>
        public void ResetIsBrightnessControlEnable(bool chromaEnabled)
        {
           
        }

        /// <summary>
        /// Saves the user defaults.
        /// </summary>
        private void SaveUserDefaults()
        {
            // Overwrites the settings file that the constructor reads, so the saved values come
            // back the next time the control is created.
            XmlSerializer xs = new XmlSerializer(defaults.GetType());
            using (XmlWriter writer = XmlWriter.Create(UtilityFunctions.GetBaseDirectoryPath() + "\\..\\Ixtelin.Welbevia.CommonResources\\Settings\\" + "QuickEffectUserValues.xml"))
            {

                xs.Serialize(writer, defaults);
            }
        }

        private void helpBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            // Opens the help tooltip to the left of the help button while the pointer is over it.
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = this.helpBtn;
            HelpBtnTooltip.Placement = PlacementMode.Left;
        }

        private void helpBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            HelpBtnTooltip.IsOpen = false;
        }

        private void helpBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // A click opens the tooltip again at the same place, so it shows even if it was closed
            // while the pointer was still over the button.
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = PlacementMode.Left;
        }
    }
}
