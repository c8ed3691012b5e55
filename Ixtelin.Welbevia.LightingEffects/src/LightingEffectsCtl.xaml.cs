using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Xml;
using System.Xml.Serialization;
using Contract.Common;
using Contract.LightingEffectsLib;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.CustomColorControl;
using Ixtelin.Welbevia.Logging;
using Contract.PowerSwitchLib;
using Ixtelin.Welbevia.Model;
using Device = Contract.Common.Device;

namespace Ixtelin.Welbevia.LightingEffects
{
    public partial class LightingEffectsCtl : UserControl
    {
        #region Data Members

        private DeviceInfo objDevice;
        private string direction_type = string.Empty;
        private ResourceDictionary res;

        private LightingEffectsClient effectsClient;

        private Contract.LightingEffectsLib.LightingEffects effect;
        private Device deviceinfo;
        private string selectedEffectType = null;
        private bool callfromSelectionChange = false;
        QuickEffectDefaults defaults;
        private DeviceInstance _deviceInstance;
        private DeviceEventsClient _deviceEventsClient;
        private Stopwatch sw = new Stopwatch();

        public Profile GetSetProfile
        {
            get;
            set;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public LightingEffectsCtl()
        {
            sw.Start();
            InitializeComponent();
            // defaults must be non-null here because its GetType names the type for the serializer
            // below. The instance is then replaced by the deserialized one.
            defaults = new QuickEffectDefaults();
            
            Loaded += LightingEffects_Loaded;

            Unloaded += LightingEffectsCtl_Unloaded;
            effectsClient = new LightingEffectsClient();
            deviceinfo = new Device();
            XmlSerializer myserializer = new XmlSerializer(defaults.GetType());
            // The saved quick-effect values are read once per control. If the file is missing or
            // unreadable, this throws and the control is not constructed.
            using (XmlReader reader = XmlReader.Create(UtilityFunctions.GetUISettingsPath() + "\\QuickEffectUserValues.xml"))
            {
                defaults = (QuickEffectDefaults)myserializer.Deserialize(reader);
            }
            // ThemeChange is static, so the handler is removed in Unloaded.
            UtilityFunctions.ThemeChange += UtilityFunctions_ThemeChange;
            _deviceEventsClient = DeviceEventsClient.getInstance();
            // Power switch events are handled by marshalling onto the UI thread before touching
            // controls.
            _deviceEventsClient.OnEventPowerSwitchStateChanged += Dec_OnEventPowerSwitchStateChanged;
        }


        void UtilityFunctions_ThemeChange(SynapseUiTheme obj)
        {
            // The direction toggle styles are reloaded so they pick up the new theme. The toggle
            // is restyled only while the wave panel is shown.
            res = Application.LoadComponent(new Uri(@"/Ixtelin.Welbevia.CommonResources;component/Resources/ResourceStyles/Styles/RzSynapseDirectionToggle.xaml",
           UriKind.RelativeOrAbsolute)) as ResourceDictionary;
            if (WavesStack.Visibility == Visibility.Visible)
            {
                SetWaveDirectionToggle();
            }
        }

        /// <summary>
        /// Chooses the wave toggle style and direction_type for objDevice. It does nothing when no
        /// device has been loaded yet.
        /// </summary>
        private void SetWaveDirectionToggle()
        {
            if (objDevice == null)
            {
                return;
            }
            _deviceInstance = DeviceHelper.GetDeviceInstance(UtilityFunctions.ConvertDevice(objDevice));
            res = Application.LoadComponent(new Uri(@"/Ixtelin.Welbevia.CommonResources;component/Resources/ResourceStyles/Styles/RzSynapseDirectionToggle.xaml",
            UriKind.RelativeOrAbsolute)) as ResourceDictionary;

            // Product IDs in these lists decide the toggle kind first. The device instance's
            // WaveDirection below is consulted only when none of them matched.
            if (objDevice.Product_ID == 0x44 || objDevice.Product_ID == 0x46 || objDevice.Product_ID == 0x60 || objDevice.Product_ID == 0x5A || objDevice.Product_ID == 0x59 || objDevice.Product_ID == 0x64)
            {
                WaveToggle.Style = res["RzDirectionToggleButton.UpDown"] as Style;
                WavesStack.Visibility = Visibility.Visible;
                direction_type = "updown";
            }
            else if (objDevice.Product_ID == 0x203 || objDevice.Product_ID == 0x216 || objDevice.Product_ID == 0x221 || objDevice.Product_ID == 0xF04)
            {
                WaveToggle.Style = res["RzDirectionToggleButton.LeftRight"] as Style;
                WavesStack.Visibility = Visibility.Visible;
                direction_type = "leftright";
            }
            else if (objDevice.Product_ID == 0x4C)
            {
                WaveToggle.Style = res["RzDirectionToggleButton.Circular"] as Style;
                WavesStack.Visibility = Visibility.Visible;
                direction_type = "clockanticlock";
            }

            // This fallback runs only while direction_type is still empty. Callers that want a
            // fresh choice clear it first, as the selection handler does. If nothing matches,
            // direction_type stays empty and the toggle sets no direction.
            if (_deviceInstance != null && string.IsNullOrEmpty(direction_type))
            {
                switch (_deviceInstance.WaveDirection)
                {
                    case WaveDirection.LeftToRight:
                        WaveToggle.Style = res["RzDirectionToggleButton.LeftRight"] as Style;
                        WavesStack.Visibility = Visibility.Visible;
                        direction_type = "leftright";
                        break;
                    case WaveDirection.UpAndDown:
                        WaveToggle.Style = res["RzDirectionToggleButton.UpDown"] as Style;
                        WavesStack.Visibility = Visibility.Visible;
                        direction_type = "updown";
                        break;
                    case WaveDirection.AntiClockAndClockwise:
                        WaveToggle.Style = res["RzDirectionToggleButton.Circular"] as Style;
                        WavesStack.Visibility = Visibility.Visible;
                        direction_type = "clockanticlock";
                        break;
                }
            }
        }

        private void Dec_OnEventPowerSwitchStateChanged(Device device, bool state)
        {
            // Replays the plugged-devices refresh on the UI thread. That refresh re-applies the
            // current effect selection.
            Dispatcher.Invoke(new Action(() =>
            {
                PlugedDevices_CollectionChanged(null, null);
            }));
        }

        private void IsSyncEffectEnabled()
        {
            // Enabled only when at least two plugged devices support the current effect, see
            // IsApplyAllEnabled.
            btnChroma.IsEnabled = IsApplyAllEnabled;
            var plugGivesCount = ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Count +
                ApplicationSetting.GetApplicationSettingInstance().PlugedModuleDevices.Count;

            // The "disabled" text is shown when exactly one device is plugged in, counting both
            // device lists. Zero or two and more get the normal text.
            if ((ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Any() || ApplicationSetting.GetApplicationSettingInstance().PlugedModuleDevices.Any())
                && plugGivesCount == 1)
            {
                ChromaText.Text = (string)Application.Current.TryFindResource("ApplyAllQuickEffectsDisbaled");
            }
            else
            {
                ChromaText.Text = (string)Application.Current.TryFindResource("ApplyQuickEffects");
            }
        }

        void LightingEffectsCtl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removes the collection and theme handlers added in Loaded and the constructor.
            ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.CollectionChanged -= PlugedDevices_CollectionChanged;
            UtilityFunctions.ThemeChange -= UtilityFunctions_ThemeChange;
        }

        #endregion
        /// <summary>
        /// Counts the plugged devices (not module devices) whose effect list contains the current
        /// effect, and is true only for two or more. It is always false while no effect is set.
        /// </summary>
        public bool IsApplyAllEnabled
            {
                get
                {
                    int isEffectSupportsCount = 0;
                    foreach (var item in ApplicationSetting.GetApplicationSettingInstance().PlugedDevices)
                    {
                        List<Device> deviceinfo = new List<Device>();
                        var objDevice = DeviceHelper.GetDeviceInstance(item);
                        deviceinfo.Add(item);
                        List<string> supporteffects = objDevice.SupportedEffects;
                        List<string> supportedeffecttwo = LightingEffectsList.Instance().GetSupportedEffects(deviceinfo);
                        if (item.Type == Convert.ToUInt32(ProductType.KEYBOARD) || item.Type == Convert.ToUInt32(ProductType.MOUSE_MAT))
                        {
                            // Keyboards and mouse mats always list reactive, but an empty list
                            // stays empty so it still means "no list".
                            if (supportedeffecttwo.Any() && !supportedeffecttwo.Contains("reactive"))
                            {
                                supportedeffecttwo.Add("reactive");
                            }
                        }
                        // The device instance's own list wins when it has entries. Otherwise the
                        // shared effects list is used.
                        List<string> suupoeffects = supporteffects.Any() ? supporteffects : supportedeffecttwo;

                        if (effect != null && suupoeffects.Contains(effect.Effect))
                        {
                            isEffectSupportsCount++;
                        }
                    }

                   return isEffectSupportsCount > 1;
                }
            }

            #region Load and Save

            /// <summary>
            /// Loaded event fired by this control
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            async void LightingEffects_Loaded(object sender, RoutedEventArgs e)
            {
                try
                {
                    // The handler removes itself, so a later Loaded does not subscribe to
                    // PlugedDevices a second time.
                    Loaded -= LightingEffects_Loaded;
                    res = Application.LoadComponent(new Uri(@"/Ixtelin.Welbevia.CommonResources;component/Resources/ResourceStyles/Styles/RzSynapseDirectionToggle.xaml",
                    UriKind.RelativeOrAbsolute)) as ResourceDictionary;
                    ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.CollectionChanged += PlugedDevices_CollectionChanged;
                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine +
                                       "Exception: " + Environment.NewLine + ex.ToString());
                }
            }

            #endregion

            public async Task OnLoad()
            {
                var currentDevice = UtilityFunctions.ConvertDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);
                // A Product_ID of zero or less means there is no current device, and nothing is
                // loaded.
                if (currentDevice.Product_ID <= 0)
                {
                    return;
                }
                _deviceInstance = DeviceHelper.GetDeviceInstance(currentDevice);
                // IsSyncEffectEnabled touches controls, so it runs on the UI thread.
                Dispatcher.Invoke(new Action(() =>
                {
                    IsSyncEffectEnabled();
                }));
                // The profile must be set before loading the device, because AssignEffects does
                // nothing while GetSetProfile is null.
                GetSetProfile = ApplicationSetting._instance.ActiveProfile;
                await SetandLoadDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);
            }

            void PlugedDevices_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
                IsSyncEffectEnabled();
                try
                {
                    // Re-runs the current selection with null event args. When the effect has not
                    // changed, this only rebuilds the panels and sends nothing.
                    ddlEffetcs_SelectionChanged(ddlEffetcs, null);

                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs(string.Format("Device Name: {0} {1} Exception: {2}{3}", ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name,
                                      Environment.NewLine, Environment.NewLine, ex.StackTrace));
                }
            }

            private async Task AssignEffects()
            {
                // The awaited dispatcher operation completes when the async lambda reaches its
                // first await. Callers of AssignEffects can therefore resume before the selection
                // below is applied.
                await Dispatcher.BeginInvoke(new Action(async () =>
                {
                    try
                    {
                        // Without a DataContext and a profile, the effect list and the selection
                        // are left as they are.
                        if (DataContext != null && GetSetProfile != null)
                        {
                            var effectslist = new List<string>();
                            // A fresh effect holding only this device and profile is filled by Get
                            // with the effect stored for them.
                            effect = new Contract.LightingEffectsLib.LightingEffects();
                            effect.Devices.Clear();
                            effect.Devices.Add(deviceinfo);
                            effect.Device = deviceinfo;


                            effect.Profiles.Clear();
                            effect.Profiles.Add(GetSetProfile);
                            effectsClient.Get(ref effect);

                            effect.Profiles.Add(GetSetProfile);
                            var supportedeffects = new Contract.LightingEffectsLib.LightingEffects { Devices = { deviceinfo } };
                            // Effect ids are shown by their localized names. "spectrum" uses the
                            // Spectrum key, and the others use the id with its first letter
                            // uppercased.
                            supportedeffects.SupportedEffects.ForEach(p =>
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
                            // If the first source gave no names, the current device instance's
                            // supported effects are used. _deviceInstance has been set by OnLoad
                            // or an earlier selection.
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
                            // None is never offered in the list, whichever source the names came
                            // from.
                            effectslist.Remove(Application.Current.TryFindResource("None").ToString());
                            // Keyboards and mouse mats always offer Reactive. The list is sorted
                            // again after adding it.
                            if (ApplicationSetting._instance.CurrentDevice.Type == Convert.ToUInt16((int)ProductType.KEYBOARD) ||
                                    ApplicationSetting._instance.CurrentDevice.Type == Convert.ToUInt16((int)ProductType.MOUSE_MAT))
                            {
                                if (!effectslist.Contains((string)Application.Current.TryFindResource("Reactive")))
                                {
                                    effectslist.Add((string)Application.Current.TryFindResource("Reactive"));
                                }
                                effectslist.Sort();
                            }
                            ddlEffetcs.ItemsSource = effectslist;
                            effect.Device = deviceinfo;


                            // The loaded device is kept first in the effect's device list.
                            if (!effect.Devices.Contains(deviceinfo))
                            {
                                effect.Devices.Insert(0, deviceinfo);
                            }
                            #region fetch selected effect
                            if (effect != null)
                            {
                                // selectedEffectType holds the localized display name, the same
                                // form as the combo items, so it compares directly with
                                // SelectedValue.
                                selectedEffectType = effect.Effect == "spectrum"
                                    ? UtilityFunctions.GetLocalizedValue(EffectType.Spectrum)
                                    : (string)Application.Current.TryFindResource(UtilityFunctions.UppercaseFirst(effect.Effect));
                                // The Chroma Studio setting is read on a thread-pool thread so the
                                // UI thread is not blocked.
                                bool isChromaON = await Task.Run(() =>
                                {
                                    return new LightingEffectsClient().GetChromaStudioSetting();
                                });

                                // When the stored effect is Chroma and Chroma Studio is off, the
                                // display-off lighting switch is disabled.
                                if (selectedEffectType == UtilityFunctions.GetLocalizedValue(EffectType.Chroma) && !isChromaON)
                                {
                                    ((LightingModel)DataContext).IsSwitchOffLightingWhenDisplayOffEnabled = false;
                                }

                                var idx = effect.Effect == "spectrum"
                                    ? ddlEffetcs.Items.IndexOf(UtilityFunctions.GetLocalizedValue(EffectType.Spectrum))
                                    : ddlEffetcs.Items.IndexOf(selectedEffectType);


                                // A stored effect that is not in the list falls back to Spectrum.
                                if (idx == -1)
                                {
                                    ddlEffetcs.SelectedItem = UtilityFunctions.GetLocalizedValue(EffectType.Spectrum);
                                }
                                else
                                {
                                    // Setting the same index raises no SelectionChanged, so the
                                    // handler is called directly to rebuild the panels.
                                    if (idx == ddlEffetcs.SelectedIndex)
                                    {
                                        ddlEffetcs_SelectionChanged(ddlEffetcs, null);
                                    }
                                    else
                                    {
                                        ddlEffetcs.SelectedIndex = idx;
                                    }
                                }
                            }
                            #endregion
                        }
                    }
                    catch (Exception ex)
                    {
                        RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine +
                                           "Exception: " + Environment.NewLine + ex.ToString());
                    }
                }));
            }

            #region Button Clicks

            /// <summary>
            /// Help Button Click event
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void HelpBtn_Click(object sender, RoutedEventArgs e)
            {
            }

            #endregion

            #region Device Initialization

            /// <summary>
            /// set the deviceinfo value.. and load the exist effect 
            /// </summary>
            /// <param name="objDevice"></param>
            public async Task SetandLoadDevice(DeviceInfo objDevice)
            {
                // Fields are copied into the existing deviceinfo rather than replacing it. Effect
                // objects built earlier hold this same instance.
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

            #endregion

            #region Revert to Defaults
            public void ResetQuickEffectDefaults()
            {
                // ColorPicker2 is set to Transparent, which ColorToRzColor turns into a blank
                // colour.
                ColorPicker1.Color = Colors.Green;
                WaveToggle.IsChecked = true;
                ColorPicker2.Color = Colors.Transparent;
            }

            #endregion


            private void SetLanguageDictionary()
            {
                try
                {
                    string language = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture;
                    // With no culture set, no string dictionary is merged. A culture without a
                    // matching resource file throws, and the exception is logged.
                    if (!string.IsNullOrEmpty(language))
                    {
                        var dict = new ResourceDictionary();
                        dict.Source = new Uri(@"pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources." + language + ".xaml", UriKind.Absolute);
                        this.Resources.MergedDictionaries.Add(dict);
                    }
                }

                catch (Exception ex)
                {
                    RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine +
                                    "Exception: " + Environment.NewLine + ex.ToString());
                }
            }


            /// <summary>
            /// Combo selection change
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            async void ddlEffetcs_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
                // With nothing selected, the handler does nothing at all, not even refreshing the
                // Apply All button.
                if (((ComboBox)sender).SelectedValue != null)
                {
                    try
                    {
                        // While the flag is set, the colour, slider, toggle and checkbox handlers
                        // skip sending the effect, so setting up the panels sends nothing. The
                        // only Set is the one near the end.
                        callfromSelectionChange = true;
                        // Every branch starts from the default panel: all stacks hidden and the
                        // Chroma button shown.
                        ShowDefaultPanel();

                        // Returning here still runs the finally block, which clears the flag.
                        if (DataContext == null)
                        {
                            return;
                        }

                        ((LightingModel)DataContext).IsSwitchOffLightingWhenDisplayOffEnabled = true;

                        // Branches are matched on localized display text, not on effect ids.
                        string SelectedVal = ((ComboBox)sender).SelectedValue.ToString();

                        // Cleared so SetWaveDirectionToggle picks the direction kind afresh for
                        // this device.
                        direction_type = string.Empty;
                        _deviceInstance = DeviceHelper.GetDeviceInstance(UtilityFunctions.ConvertDevice(objDevice));
                        // On devices without Chroma, the Chroma button stays hidden for every
                        // effect except Breathing, which shows it again.
                        if (!_deviceInstance.IsChromaEnabled)
                        {
                            btnChroma.Visibility = Visibility.Collapsed;
                            ChromaText.Visibility = Visibility.Collapsed;
                        }

                        if (SelectedVal == UtilityFunctions.GetLocalizedValue(EffectType.None))
                        {
                            if (_deviceInstance.IsChromaEnabled)
                            {
                                FirstColorStack.Visibility = Visibility.Visible;
                                SecondColorStack.Visibility = Visibility.Visible;
                                DisplayCheckBox.Visibility = Visibility.Visible;
                                ColorPicker1.ShowTransparent = true;
                                ColorPicker2.ShowTransparent = true;
                            }
                            // The current effect is kept only when the combo shows the effect
                            // already active. Otherwise a new effect is built from the saved
                            // defaults. The kept effect must carry two colours here, or the
                            // exception is caught and logged below.
                            if (effect != null && selectedEffectType == ((ComboBox)sender).SelectedValue.ToString())
                            {
                                ColorPicker1.Color = RzColorToColor(effect.Colors[0]);
                                ColorPicker2.Color = RzColorToColor(effect.Colors[1]);
                                DisplayCheckBox.IsChecked = effect.RandomColor;
                            }
                            else
                            {
                                effect = new Contract.LightingEffectsLib.LightingEffects();
                                effect.Effect = EffectType.None.ToString().ToLower();
                                effect.Colors.Clear();
                                effect.Colors.Add(new RzColor());
                                effect.Colors.Add(new RzColor());
                                // The pickers are set first, and the effect's colours are read
                                // back from them, so the effect holds exactly what the pickers
                                // show.
                                ColorPicker1.Color = defaults.Breathing_Color1;
                                ColorPicker2.Color = defaults.Breathing_Color2;
                                effect.Colors[0] = ColorToRzColor(ColorPicker1.Color);
                                effect.Colors[1] = ColorToRzColor(ColorPicker2.Color);
                                DisplayCheckBox.IsChecked = defaults.Breathing_IsRandom;
                                effect.RandomColor = (bool)DisplayCheckBox.IsChecked;
                            }
                            // Random colour disables both pickers, since their colours are not
                            // used.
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
                            if (_deviceInstance.IsChromaEnabled)
                            {
                                FirstColorStack.Visibility = Visibility.Visible;
                            }
                            if (effect != null && selectedEffectType == ((ComboBox)sender).SelectedValue.ToString())
                            {
                                ColorPicker1.Color = RzColorToColor(effect.Colors[0]);
                            }
                            else
                            {
                                effect = new Contract.LightingEffectsLib.LightingEffects();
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
                            btnChroma.Visibility = Visibility.Collapsed;
                            ChromaText.Visibility = Visibility.Collapsed;
                            if (effect != null && selectedEffectType == ((ComboBox)sender).SelectedValue.ToString())
                            {
                                ColorPicker1.Color = RzColorToColor(effect.Colors[0]);
                            }
                            else
                            {
                                effect = new Contract.LightingEffectsLib.LightingEffects();
                                effect.Effect = EffectType.Ripple.ToString().ToLower();
                                effect.Colors.Clear();
                                effect.Colors.Add(new RzColor());
                                ColorPicker1.Color = defaults.Ripple_Color;
                                effect.Colors[0] = ColorToRzColor(ColorPicker1.Color);
                            }
                        }
                        else if (SelectedVal == UtilityFunctions.GetLocalizedValue(EffectType.Chroma))
                        {
                            // Chroma carries no colours, only its name. The Chroma Studio setting
                            // is read off the UI thread.
                            bool isChromaON = await Task.Run(() =>
                            {
                                return new LightingEffectsClient().GetChromaStudioSetting();
                            });
                            if (!isChromaON)
                            {
                                ((LightingModel)DataContext).IsSwitchOffLightingWhenDisplayOffEnabled = false;
                            }
                            effect = new Contract.LightingEffectsLib.LightingEffects();
                            effect.Effect = EffectType.Chroma.ToString().ToLower();
                        }
                        else if (SelectedVal == UtilityFunctions.GetLocalizedValue(EffectType.Breathing))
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
                                // A new Breathing effect takes whatever colours the pickers show
                                // now, not the Breathing defaults.
                                effect = new Contract.LightingEffectsLib.LightingEffects();
                                effect.Effect = EffectType.Breathing.ToString().ToLower();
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
                            // Spectrum carries no colours. Its id is the lowercase literal
                            // compared elsewhere.
                            effect = new Contract.LightingEffectsLib.LightingEffects();
                            effect.Effect = "spectrum";
                        }
                        else if (SelectedVal == UtilityFunctions.GetLocalizedValue(EffectType.Reactive))
                        {
                            var productType = ApplicationSetting._instance.CurrentDevice.Type;
                            var mouseMatOff = false;
                            
                            // Only the first plugged mouse mat is checked. Its converted power
                            // switch State sets mouseMatOff.
                            var _mouseMat = ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.FirstOrDefault(x => x.Type == (uint)ProductType.MOUSE_MAT);
                            if (_mouseMat != null)
                            {
                                var powerSwitchClient = new PowerSwitchClient();
                                var _deviceState = powerSwitchClient.GetByDeviceHandle(_mouseMat.Handle);
                                if (_deviceState != null)
                                {
                                    mouseMatOff = Convert.ToBoolean(_deviceState.State);
                                }
                            }

                            // The no-mouse message shows only when the current device is a
                            // keyboard, no mouse is plugged in, and mouseMatOff is false. Every
                            // other case gets the colour and duration controls.
                            if (!((productType != Convert.ToUInt16((int)ProductType.KEYBOARD)
                                || (productType == Convert.ToUInt16((int)ProductType.KEYBOARD) && ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Any(x => x.Type == (uint)ProductType.MOUSE)))
                                || mouseMatOff))
                            {
                                MessageForMousePadWhenNoMouseDetected.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                ColorPicker1.IsEnabled = true;
                                ColorPicker2.IsEnabled = true;
                                FirstColorStack.Visibility = Visibility.Visible;
                                SliderStack.Visibility = Visibility.Visible;
                            }
                            // Headsets and keypads always get the controls, overriding the
                            // message.
                            if (productType == Convert.ToUInt16((int)ProductType.HEADSET) || productType == Convert.ToUInt16((int)ProductType.KEYPAD))
                            {
                                MessageForMousePadWhenNoMouseDetected.Visibility = Visibility.Collapsed;
                                ColorPicker1.IsEnabled = true;
                                ColorPicker2.IsEnabled = true;
                                FirstColorStack.Visibility = Visibility.Visible;
                                SliderStack.Visibility = Visibility.Visible;
                            }

                            if (effect != null && selectedEffectType == ((ComboBox)sender).SelectedValue.ToString())
                            {
                                ColorPicker1.Color = RzColorToColor(effect.Colors[0]);
                                AssignValueDuration(effect.Duration, DurationSlider);
                            }
                            else
                            {
                                effect = new Contract.LightingEffectsLib.LightingEffects();
                                effect.Effect = EffectType.Reactive.ToString().ToLower();
                                effect.Colors.Clear();
                                effect.Colors.Add(new RzColor());
                                ColorPicker1.Color = defaults.Reactive_Color;
                                effect.Colors[0] = ColorToRzColor(ColorPicker1.Color);
                                // The slider is set before AssignDuration so the effect's duration
                                // matches it. For example, a saved Reactive_Duration of 2 gives
                                // "2", which becomes "medium".
                                DurationSlider.Value = defaults.Reactive_Duration;
                                AssignDuration(DurationSlider.Value.ToString());
                            }
                        }
                        else if (SelectedVal == UtilityFunctions.GetLocalizedValue(EffectType.Starlight))
                        {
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
                                if (effect.RandomColor)
                                {
                                    ColorPicker1.IsEnabled = false;
                                    ColorPicker2.IsEnabled = false;
                                }
                                AssignValueDuration(effect.Duration, DurationSlider);
                            }
                            else
                            {
                                effect = new Contract.LightingEffectsLib.LightingEffects();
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
                                effect.RandomColor = (bool)DisplayCheckBox.IsChecked;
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
                            SetWaveDirectionToggle();

                            if (effect != null && selectedEffectType == ((ComboBox)sender).SelectedValue.ToString())
                            {
                                // A missing direction, or right, down or clock, checks the toggle.
                                // Left, up, anticlock and any other value uncheck it.
                                if (effect.Direction == null || effect.Direction.ToLower() == "right" ||
                                    effect.Direction.ToLower() == "down" || effect.Direction.ToLower() == "clock")
                                {
                                    WaveToggle.IsChecked = true;
                                }
                                else
                                {
                                    WaveToggle.IsChecked = false;
                                }
                            }
                            else
                            {
                                effect = new Contract.LightingEffectsLib.LightingEffects();
                                effect.Effect = EffectType.Wave.ToString().ToLower();
                                WaveToggle.IsChecked = defaults.Wave_check;
                                // With direction_type empty, no branch matches and Direction stays
                                // unset.
                                if (direction_type == "leftright")
                                {
                                    effect.Direction = (bool)WaveToggle.IsChecked ? "right" : "left";
                                }
                                else if (direction_type == "updown")
                                {
                                    effect.Direction = (bool)WaveToggle.IsChecked ? "down" : "up";
                                }
                                else if (direction_type == "clockanticlock")
                                {
                                    WaveToggle.Style = res["RzDirectionToggleButton.Circular"] as Style;
                                    WavesStack.Visibility = Visibility.Visible;
                                    direction_type = "clockanticlock";
                                    effect.Direction = (bool)WaveToggle.IsChecked ? "clock" : "anticlock";
                                }
                            }
                        }

                        // The effect is sent only when the selection differs from the active
                        // effect. Replaying the same selection only rebuilds the panels.
                        // Afterwards selectedEffectType takes the new effect's localized name.
                        if (selectedEffectType != ((ComboBox)sender).SelectedValue.ToString())
                        {
                            // New effects from the branches carry no device or profile, so they
                            // are set to this device and the active profile before sending.
                            effect.Devices.Clear();
                            effect.Devices.Add(deviceinfo);
                            effect.Profiles.Clear();
                            effect.Profiles.Add(GetSetProfile);
                            effectsClient.Set(effect);
                            selectedEffectType = effect.Effect == "spectrum"
                                ? UtilityFunctions.GetLocalizedValue(EffectType.Spectrum)
                                : (string)Application.Current.TryFindResource(UtilityFunctions.UppercaseFirst(effect.Effect));
                        }

                        callfromSelectionChange = false;
                    }
                    catch (Exception ex)
                    {
                        RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine +
                                           "Exception: " + Environment.NewLine + ex.ToString());
                    }
                    finally
                    {
                        callfromSelectionChange = false;
                    }

                    // Runs even after a logged exception, so the Apply All button reflects the
                    // effect now held.
                    IsSyncEffectEnabled();
                    if (e != null)
                    {
                        // e is null when this handler is called directly.
                        e.Handled = true;
                    }
                }
            }

            private RzColor ColorToRzColor(Color clr)
            {
                var rzclr = new RzColor();
                // Transparent becomes a blank colour with zero channels. Alpha is dropped for
                // every other colour.
                if (clr != Colors.Transparent)
                {
                    rzclr.Red = clr.R;
                    rzclr.Blue = clr.B;
                    rzclr.Green = clr.G;
                }
                else
                {
                    rzclr.IsBlank = true;
                }
                return rzclr;
            }

            private Color RzColorToColor(RzColor rzClr)
            {
                Color clr = new Color();
                // Blank becomes Transparent. Any other colour comes back opaque, so (10, 20, 30)
                // with alpha 128 returns as (10, 20, 30, 255).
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
            private void ShowDefaultPanel()
            {
                // The baseline panel every effect branch starts from.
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
            /// to map the value to effect
            /// </summary>
            /// <param name="value"></param>
            private void AssignDuration(string value)
            {
                // The slider value arrives as text, and only whole values 1, 2 and 3 map. A value
                // like "2.5" leaves Duration unchanged.
                switch (value)
                {
                    case "1":
                        effect.Duration = "short";
                        break;
                    case "2":
                        effect.Duration = "medium";
                        break;
                    case "3":
                        effect.Duration = "long";
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// til effect value to slider value
            /// </summary>
            /// <param name="value"></param>
            private void AssignValueDuration(string value, Slider slider)
            {
                // An unknown or missing duration leaves the slider where it was.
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
                    default:
                        break;
                }
            }

            public void SetDefaultEffect()
            {
                // Selects by position, so the result depends on the sorted list order built in
                // AssignEffects.
                ddlEffetcs.SelectedIndex = 3;
            }
            #region Control Events for colors and values

            /// <summary>
            /// Second Color Change event who has multiple effect like(Breathting,Starlight)
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void breathingColorPicker2_ColorChanged(object sender, CustomColorPicker.ColorSelectedEventArgs e)
            {
                if (effect != null)
                {
                    // Each effect remembers its own last second colour, and the defaults file is
                    // rewritten on every change.
                    if (effect.Effect == EffectType.Breathing.ToString().ToLower())
                        defaults.Breathing_Color2 = e.Color;
                    else if (effect.Effect == EffectType.Starlight.ToString().ToLower())
                        defaults.Starlight_Color2 = e.Color;
                    SaveUserDefaults();
                    // Expects the effect to carry two colours, as the Breathing, Starlight and
                    // None effects built here do.
                    effect.Colors[1] = ColorToRzColor(e.Color);
                    if (e.Color == Colors.Transparent)
                    {
                        effect.Colors[1].IsBlank = true;
                    }
                    if (!callfromSelectionChange) //avoid reloading for program selection
                    {
                        effectsClient.Set(effect);
                    }
                }
            }

            /// <summary>
            /// Selected Color change first color(works in all effects, need to send color in appropreate object)
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void breathingColorPicker1_ColorChanged(object sender, CustomColorPicker.ColorSelectedEventArgs e)
            {
                if (effect != null)
                {
                    // Each effect remembers its own last first colour, and the defaults file is
                    // rewritten on every change.
                    if (effect.Effect == EffectType.Static.ToString().ToLower())
                        defaults.Static_Color = e.Color;
                    else if (effect.Effect == EffectType.Breathing.ToString().ToLower())
                        defaults.Breathing_Color1 = e.Color;
                    else if (effect.Effect == EffectType.Ripple.ToString().ToLower())
                        defaults.Ripple_Color = e.Color;
                    else if (effect.Effect == EffectType.Reactive.ToString().ToLower())
                        defaults.Reactive_Color = e.Color;
                    else if (effect.Effect == EffectType.Starlight.ToString().ToLower())
                        defaults.Starlight_Color1 = e.Color;
                    SaveUserDefaults();
                    effect.Colors[0] = ColorToRzColor(e.Color);
                    if (e.Color == Colors.Transparent)
                    {
                        effect.Colors[0].IsBlank = true;
                    }
                    if (!callfromSelectionChange) //avoid reloading for program selection
                    {
                        effectsClient.Set(effect);
                    }
                }
            }

            /// <summary>
            /// Duration change event
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void ReactiveDurationSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
            {
                if (effect != null)
                {
                    if (effect.Effect == EffectType.Reactive.ToString().ToLower())
                        defaults.Reactive_Duration = (uint)e.NewValue;
                    else if (effect.Effect == EffectType.Starlight.ToString().ToLower())
                        defaults.Starlight_Duration = (uint)e.NewValue;
                    SaveUserDefaults();
                    AssignDuration(e.NewValue.ToString());
                    if (!callfromSelectionChange) //avoid reloading for program selection
                    {
                        effectsClient.Set(effect);
                    }
                }
            }

            /// <summary>
            /// Wave direction change insisde the effect
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void WaveToggle_Checked(object sender, RoutedEventArgs e)
            {
                try
                {
                    if (effect != null)
                    {
                        // The toggle is disabled while the effect is sent so a second click cannot
                        // start another send. It is re-enabled on both the normal and the
                        // exception path.
                        WaveToggle.IsEnabled = false;
                        if (direction_type == "leftright")
                        {
                            effect.Direction = (bool)WaveToggle.IsChecked ? "right" : "left";
                        }
                        else if (direction_type == "updown")
                        {
                            effect.Direction = (bool)WaveToggle.IsChecked ? "down" : "up";
                        }
                        else if (direction_type == "clockanticlock")
                        {
                            effect.Direction = (bool)WaveToggle.IsChecked ? "clock" : "anticlock";
                        }
                        // One saved toggle state is shared by all three direction kinds.
                        defaults.Wave_check = WaveToggle.IsChecked;
                        SaveUserDefaults();
                        if (!callfromSelectionChange) //avoid reloading for program selection
                        {
                            effectsClient.Set(effect);
                        }
                        WaveToggle.IsEnabled = true;
                    }
                }
                catch (Exception ex)
                {
                    WaveToggle.IsEnabled = true;
                    RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine +
                                      "Message: " + Environment.NewLine + ex.Message);
                }
            }

            /// <summary>
            /// Random color change event inside the effect
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void DisplayCheckBox_Checked(object sender, RoutedEventArgs e)
            {
                if (effect != null)
                {
                    // Random colour makes the pickers meaningless, so they are disabled. The
                    // checkbox is shared by the None, Breathing and Starlight panels.
                    ColorPicker1.IsEnabled = false;
                    ColorPicker2.IsEnabled = false;
                    if (effect.Effect == EffectType.Breathing.ToString().ToLower())
                        defaults.Breathing_IsRandom = true;
                    else if (effect.Effect == EffectType.Starlight.ToString().ToLower())
                        defaults.Starlight_IsRandom = true;
                    SaveUserDefaults();
                    effect.RandomColor = true;
                    if (!callfromSelectionChange) //avoid reloading for program selection
                    {
                        effectsClient.Set(effect);
                    }
                }
            }

            private void DisplayCheckBoxStarlight_Checked(object sender, RoutedEventArgs e)
            {
                if (effect != null)
                {
                    // Starlight-only variant: it saves only the Starlight flag and leaves the
                    // pickers as they are.
                    defaults.Starlight_IsRandom = true;
                    SaveUserDefaults();
                    effect.RandomColor = true;
                    if (!callfromSelectionChange) //avoid reloading for program selection
                    {
                        effectsClient.Set(effect);
                    }
                }
            }

            /// <summary>
            /// Random colore change event not checked.
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void DisplayCheckBox_Unchecked(object sender, RoutedEventArgs e)
            {
                if (effect != null)
                {
                    ColorPicker1.IsEnabled = true;
                    ColorPicker2.IsEnabled = true;
                    if (effect.Effect == EffectType.Breathing.ToString().ToLower())
                        defaults.Breathing_IsRandom = false;
                    else if (effect.Effect == EffectType.Starlight.ToString().ToLower())
                        defaults.Starlight_IsRandom = false;
                    SaveUserDefaults();
                    effect.RandomColor = false;
                    if (!callfromSelectionChange) //avoid reloading for program selection
                    {
                        effectsClient.Set(effect);
                    }
                }
            }

            /// <summary>
            /// check box duration event
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void DisplayCheckBoxStarlight_Unchecked(object sender, RoutedEventArgs e)
            {
                if (effect != null)
                {
                    // Starlight-only variant: it saves only the Starlight flag and leaves the
                    // pickers as they are.
                    defaults.Starlight_IsRandom = false;
                    SaveUserDefaults();
                    effect.RandomColor = false;
                    if (!callfromSelectionChange) //avoid reloading for program selection
                    {
                        effectsClient.Set(effect);
                    }
                }
            }

            /// <summary>
            /// Slider paivew mouse event
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void Slider_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
            {

                // Marking the preview event handled also marks the paired MouseWheel event, so
                // neither the slider nor an enclosing scroll viewer reacts to the wheel over it.
                e.Handled = true;
            }

            #endregion
            #region Breathing active class
            /// <summary>
            /// to set the active chorme calss and make it forcibly
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void btnChroma_Click(object sender, RoutedEventArgs e)
            {
                var img = (Ellipse)btnChroma.Template.FindName("chromaEllipse", btnChroma);
                RotateTransform rotateTransform1 = new RotateTransform();
                img.RenderTransform = rotateTransform1;
                img.RenderTransformOrigin = new Point(0.5, 0.5);
                // One turn takes 0.33 s and repeats 3 times, so the spin lasts about one second.
                DoubleAnimation myDoubleAnimation = new DoubleAnimation(0, 360,
          new Duration(TimeSpan.FromSeconds(0.33)));
                myDoubleAnimation.RepeatBehavior = new RepeatBehavior(3);
                rotateTransform1.BeginAnimation(RotateTransform.AngleProperty, myDoubleAnimation);

                // Code to set the chrome enabled device colors in app.
                var ev = effect.Clone();
                // ev starts from effect.Clone() with its device and profile lists emptied, then
                // refilled below.
                ev.Devices.Clear();
                ev.Profiles.Clear();
                foreach (var item in ApplicationSetting.GetApplicationSettingInstance().PlugedDevices)
                {
                    // _deviceInstance is reassigned for each plugged device. The selection handler
                    // fetches it again for the current device.
                    _deviceInstance = DeviceHelper.GetDeviceInstance(item);
                    // A device joins when either source marks it as Chroma and each of its
                    // non-empty effect lists contains the effect. An empty list excludes nothing.
                    if (LightingEffectsList.Instance().IsChromaEnabledDevice(item) || _deviceInstance.IsChromaEnabled)
                    {
                        var supporteffects = _deviceInstance.SupportedEffects;
                        var suupoeffects = LightingEffectsList.Instance().GetSupportedEffects(new List<Device> { item });
                        if (item.Type == Convert.ToUInt32((int)ProductType.KEYBOARD) || item.Type == Convert.ToUInt32((int)ProductType.MOUSE_MAT))
                        {
                            if (suupoeffects.Any() && !suupoeffects.Contains("reactive"))
                            {
                                suupoeffects.Add("reactive");
                            }
                        }
                        var coutneffects = suupoeffects;
                        if (coutneffects.Any() && !coutneffects.Contains(ev.Effect))
                        {
                            continue;
                        }
                        if (supporteffects.Any() && !supporteffects.Contains(ev.Effect))
                        {
                            continue;
                        }
                        // Devices and Profiles are appended together, so each device's active
                        // profile sits at the same index. ev.Device ends as the last device added.
                        ev.Device = UtilityFunctions.ConvertDevice(item);
                        ev.Devices.Add(UtilityFunctions.ConvertDevice(item));
                        var currentProfile = new ProfileControllerClient().GetActiveProfileByDeviceHandle(item.Handle);
                        ev.Profiles.Add(currentProfile);
                    }
                }
                effectsClient.Set(ev);
            }
        public void ResetIsBrightnessControlEnable(bool chromaEnabled)
            {
                // The display-off switch is disabled only when Chroma is off and the current
                // effect is none. Every other case enables it.
                if (!chromaEnabled && effect != null && effect.Effect == "none")
                {
                    ((LightingModel)DataContext).IsSwitchOffLightingWhenDisplayOffEnabled = false;
                }
                else
                {
                    ((LightingModel)DataContext).IsSwitchOffLightingWhenDisplayOffEnabled = true;
                }
            }
            #endregion

            private void SaveUserDefaults()
            {
                // Overwrites the whole defaults file. It is called on every colour, duration,
                // direction or random change.
                XmlSerializer myserializer = new XmlSerializer(defaults.GetType());
                using (XmlWriter writer = XmlWriter.Create(UtilityFunctions.GetUISettingsPath() + "\\QuickEffectUserValues.xml"))
                {
                    myserializer.Serialize(writer, defaults);
                }
            }

        }
   
}
