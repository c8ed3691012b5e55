/*
 * Shows and edits one device's lighting in three groups: plugged-in, on-battery and a combined
 * linked group. Each group has a toggle, a brightness slider and a logo-effect combo.
 * SetAndLoadDevice reads a SystemLighting from the client by device handle into
 * SystemLightingGetter and pushes it into the controls while _isUiCall is false. Every user action
 * re-reads that state, builds a new SystemLighting with the edited group taken from the controls
 * and everything else copied from the fresh read, and sends it with Set. Brightness events from
 * the device client are marshalled to the UI thread and only update the group that is currently
 * active. No handler writes anything until a load has filled SystemLightingGetter, so OnLoad or
 * SetAndLoadDevice must run first.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Controls.Primitives;
using Ixtelin.Welbevia.Logging;
using System.Windows;
using System.Windows.Controls;

using Ixtelin.Welbevia.Common;
using Contract.Common;
using Contract.System.LightingLib;

namespace Ixtelin.Welbevia.SystemBrightness
{
    /// <summary>
    /// SystemBrightness.xaml 的互動邏輯
    /// </summary>
    public partial class SystemBrightness : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        #region "Properties and parameters"
        /// <summary>
        /// Device whose handle is used for every read and write. The constructor seeds it from the
        /// current device, and SetAndLoadDevice replaces it.
        /// </summary>
        private DeviceInfo objDevice = null;
        /// <summary>
        /// Client used for both GetByDeviceHandle and Set. It is created once per control and
        /// shared by all handlers.
        /// </summary>
        private SystemLightingClient objBrightnessClient = null;

        /// <summary>
        /// Profile attached to every SystemLighting that is sent. OnLoad fills it from the active
        /// profile, so writes made before OnLoad carry whatever value the caller assigned, or null.
        /// </summary>
        public Profile GetSetProfile { get; set; }
        /// <summary>
        /// False while this code is itself assigning slider values, either from a device event or
        /// from a load. The ValueChanged handlers then skip their write instead of echoing the
        /// value back to the client.
        /// </summary>
        private bool _isUiCall = true;
        /// <summary>
        /// True only while Dec_OnBrightnessChanged runs. The three _Checked handlers require it, so
        /// they write only when a device event checks a toggle. A user click or a load does not
        /// trigger them.
        /// </summary>
        private bool _isBrightnessChanged = false;
        /// <summary>
        /// One flag per slider. It is set when the thumb drag starts so that ValueChanged skips the
        /// per-tick writes. DragCompleted sends the final value once and clears the flag.
        /// </summary>
        private bool dragStarted1 = false;
        private bool dragStarted2 = false;
        private bool dragStarted3 = false;
        /// <summary>
        /// Shared event source for device brightness changes, obtained once in the constructor.
        /// </summary>
        private DeviceEventsClient dec = null;
        /// <summary>
        /// Last state read from the client for objDevice. It is null until SetAndLoadDevice
        /// succeeds, and every handler's null guard depends on it. Each handler refreshes it just
        /// before building a write, so copied fields reflect the device rather than the last load.
        /// </summary>
        private SystemLighting SystemLightingGetter = null;
        /// <summary>
        /// Maps a logo-effect name to a combo index, for example "static" to 1. A name that is not
        /// one of the three keys throws KeyNotFoundException when indexed.
        /// </summary>
        private Dictionary<string, int> LogoEffectMap = new Dictionary<string, int>() { { "breathing", 0 }, { "static", 1 }, { "off", 2 } };
        /// <summary>
        /// Inverse of LogoEffectMap, turning a combo SelectedIndex back into the name that is sent.
        /// An index with no key, such as -1 when nothing is selected, throws; the calling handler's
        /// catch block logs it.
        /// </summary>
        private Dictionary<int, string> InvertLogoEffectMap = new Dictionary<int, string>() { { 0, "breathing" }, { 1, "static" }, { 2, "off" } };
        #endregion

        /// <summary>
        /// Only wires the control; no lighting state is read here. A caller must invoke OnLoad or
        /// SetAndLoadDevice before any handler will write.
        /// </summary>
        public SystemBrightness()
        {
            InitializeComponent();
            // Makes the control its own binding source, so XAML bindings resolve
            // IsSystemBrightnessEnabled against this instance.
            DataContext = this;
            dec = DeviceEventsClient.getInstance();
            objDevice = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice;
            objBrightnessClient = new SystemLightingClient();
            // Device events are subscribed only while the control is in the visual tree. The
            // subscription is attached on Loaded and removed on Unloaded.
            Loaded += BrightnessControl_Loaded;
            Unloaded += BrightnessControl_Unloaded;
        }

        /// <summary>
        /// Loaded can fire more than once when the control leaves and re-enters the tree. Removing
        /// the handler before adding it keeps exactly one subscription.
        /// </summary>
        private async void BrightnessControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Delegate removal matches by target and method, so a freshly created delegate still
            // removes the earlier one. If none is attached, the removal does nothing.
            dec.OnBrightnessChanged -= new DeviceEventsClient.OnBrightnessChangedEvent(Dec_OnBrightnessChanged);
            dec.OnBrightnessChanged += new DeviceEventsClient.OnBrightnessChangedEvent(Dec_OnBrightnessChanged);
        }

        /// <summary>
        /// Detaches from the shared event source so a control that is no longer shown stops
        /// reacting to device events.
        /// </summary>
        private void BrightnessControl_Unloaded(object sender, RoutedEventArgs e)
        {
            dec.OnBrightnessChanged -= new DeviceEventsClient.OnBrightnessChangedEvent(Dec_OnBrightnessChanged);
        }

        /// <summary>
        /// Reacts to a brightness change reported for a device. It updates only the slider of the
        /// group in effect, based on the link mode and, when unlinked, the power line status. The
        /// comparison uses the application's current device rather than objDevice.
        /// </summary>
        private void Dec_OnBrightnessChanged(Device device, int value)
        {
            // check the changed device is current device or not

            if (device.Equals(ApplicationSetting._instance.CurrentDevice.ConvertDevice()))
            {
                // Both flags are raised before the UI update. Assigning the slider then skips the
                // ValueChanged write, and checking the toggle lets its _Checked handler write the
                // toggle state.
                _isUiCall = false;

                _isBrightnessChanged = true;

                // Dispatcher.Invoke runs the block synchronously on the UI thread. The flags are
                // therefore restored only after every assignment and any handlers it raises have
                // finished.
                Dispatcher.Invoke(() =>
                {
                    // In linked mode the combined slider and toggle take the value whatever the
                    // power source is.
                    if (btnLinkToggle.IsChecked.Value)
                    {
                        BrightnessSlider3.Value = value;
                        btnBrightnessToggle3.IsChecked = true;
                        // The warning threshold is inclusive. A value of 80 shows the warning and
                        // 79 hides it; Hidden keeps the text's layout space.
                        if (value >= 80)
                        {
                            txt_Battery_Warning_Link.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            txt_Battery_Warning_Link.Visibility = Visibility.Hidden;
                        }
                    }
                    else
                    {
                        // When unlinked, the value goes to the plugged-in group on AC power and to
                        // the battery group when offline. If the status is neither Online nor
                        // Offline, no control changes.
                        if (System.Windows.Forms.SystemInformation.PowerStatus.PowerLineStatus == System.Windows.Forms.PowerLineStatus.Online)
                        {
                            BrightnessSlider1.Value = value;
                            btnBrightnessToggle1.IsChecked = true;
                        }
                        else if (System.Windows.Forms.SystemInformation.PowerStatus.PowerLineStatus == System.Windows.Forms.PowerLineStatus.Offline)
                        {
                            // Only the battery group carries the high-brightness warning, so the
                            // plugged-in branch above has no threshold check.
                            BrightnessSlider2.Value = value;
                            btnBrightnessToggle2.IsChecked = true;
                            if (value >= 80)
                            {
                                txt_Battery_Warning.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                txt_Battery_Warning.Visibility = Visibility.Hidden;
                            }
                        }
                    }
                });
                // Restores normal behaviour so later slider moves and toggle checks come from the
                // user again.
                _isUiCall = true;

                _isBrightnessChanged = false;
            }
        }

        /// <summary>
        /// Backing field for IsSystemBrightnessEnabled.
        /// </summary>
        private bool _isSystemBrightnessEnabled;
        /// <summary>
        /// True when the active mode has something lit: in linked mode the combined IsOn, and in
        /// unlinked mode either the plugged-in or the battery IsOn. Several handlers recompute it
        /// after a write.
        /// </summary>
        public bool IsSystemBrightnessEnabled
        {
            get { return _isSystemBrightnessEnabled; }
            set
            {
                _isSystemBrightnessEnabled = value;
                // Raises PropertyChanged on every assignment, even when the value did not change.
                OnPropertyChanged("IsSystemBrightnessEnabled");
            }
        }

        /// <summary>
        /// Entry point for loading. It stores the active profile first so that all later writes
        /// carry it, then loads the current device.
        /// </summary>
        public async Task OnLoad()
        {
            GetSetProfile = ApplicationSetting._instance.ActiveProfile;
            await SetAndLoadDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);
        }



        /// <summary>
        /// Loads the lighting state for the given device and shows it. The parameter shadows the
        /// field, so the first line uses this. to store it. The method contains no await, so it
        /// runs to completion on the calling thread. Exceptions are logged and not rethrown; if the
        /// read fails, SystemLightingGetter keeps its previous value.
        /// </summary>
        public async Task SetAndLoadDevice(DeviceInfo objDevice)
        {
            try
            {
                this.objDevice = objDevice;
                SystemLightingGetter = objBrightnessClient.GetByDeviceHandle(objDevice.Handle);
                // && binds tighter than ||. For example, IsLinked false with plugged-in on and
                // battery off gives false || (true && (true || false)), which is true.
                IsSystemBrightnessEnabled = SystemLightingGetter.IsLinked && SystemLightingGetter.IsOn ||
                    !SystemLightingGetter.IsLinked && (SystemLightingGetter.PluggedInBrightness.IsOn || SystemLightingGetter.OnBatteryBrightness.IsOn);
                // The controls are touched through the dispatcher so this method can be called
                // from a non-UI thread. _isUiCall is lowered around the update so the slider
                // assignments do not send writes back.
                Dispatcher.Invoke(() =>
                {
                    _isUiCall = false;
                    updateControlsBinding();
                    _isUiCall = true;
                });
            }
            catch (Exception ex)
            {
                // The log line combines the device name with the full exception text, including
                // the stack trace.
                RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Copies every field of SystemLightingGetter into the controls and sets the enabled state
        /// and warnings to match. Callers lower _isUiCall first so the slider assignments stay
        /// silent. The cmbLogoLighting SelectionChanged handlers check only the client and
        /// SystemLightingGetter, so a changed SelectedIndex here leads to a write.
        /// </summary>
        private void updateControlsBinding()
        {
            #region update bindings
            // Link mode decides which tab is shown. Linked shows only the combined tab, and
            // unlinked shows only the separate tabs.
            if (SystemLightingGetter.IsLinked)
            {
                btnLinkToggle.IsChecked = true;
                tabControlSeperate.Visibility = Visibility.Collapsed;
                tabControlCombined.Visibility = Visibility.Visible;
            }
            else
            {
                btnLinkToggle.IsChecked = false;
                tabControlSeperate.Visibility = Visibility.Visible;
                tabControlCombined.Visibility = Visibility.Collapsed;
            }

            

           // Toggle assignments made here leave _isBrightnessChanged false, so the _Checked
           // handlers do not write during a load.
           btnBrightnessToggle1.IsChecked = SystemLightingGetter.PluggedInBrightness.IsOn;
           btnBrightnessToggle2.IsChecked = SystemLightingGetter.OnBatteryBrightness.IsOn;
           btnBrightnessToggle3.IsChecked = SystemLightingGetter.IsOn;

           // Slider values come straight from the stored brightness. The ValueChanged handlers
           // skip them because _isUiCall is false.
           BrightnessSlider1.Value = SystemLightingGetter.PluggedInBrightness.Brightness;
           BrightnessSlider2.Value = SystemLightingGetter.OnBatteryBrightness.Brightness;
           BrightnessSlider3.Value = SystemLightingGetter.Brightness;

           // Each stored effect name is turned into a combo index. A name outside the map throws,
           // and the exception reaches the catch block in SetAndLoadDevice.
           cmbLogoLighting1.SelectedIndex = LogoEffectMap[SystemLightingGetter.PluggedInBrightness.LogoEffect];
           cmbLogoLighting2.SelectedIndex = LogoEffectMap[SystemLightingGetter.OnBatteryBrightness.LogoEffect];
           cmbLogoLighting3.SelectedIndex = LogoEffectMap[SystemLightingGetter.LogoEffect];

            // A group's slider and its label grid are usable only while that group's toggle is on.
            // Comparing with == true treats a null IsChecked as off.
            if (btnBrightnessToggle1.IsChecked == true)
            {
                BrightnessSlider1.IsEnabled = true;
                gridBrightnessLabels1.IsEnabled = true; //#A1
            }
            else
            {
                BrightnessSlider1.IsEnabled = false;
                gridBrightnessLabels1.IsEnabled = false; //#A1
            }

            if (btnBrightnessToggle2.IsChecked == true)
            {
                BrightnessSlider2.IsEnabled = true;
                gridBrightnessLabels2.IsEnabled = true; //#B1
            }
            else
            {
                BrightnessSlider2.IsEnabled = false;
                gridBrightnessLabels2.IsEnabled = false; //#B1
            }

            if (btnBrightnessToggle3.IsChecked == true)
            {
                BrightnessSlider3.IsEnabled = true;
                gridBrightnessLabels3.IsEnabled = true; //#C1
            }
            else
            {
                BrightnessSlider3.IsEnabled = false;
                gridBrightnessLabels3.IsEnabled = false; //#C1
            }

            // Uses the non-short-circuit & on two bools, which gives the same result as &&. For
            // example, battery on at 85 shows the warning, while battery off at 90 hides it.
            if ((SystemLightingGetter.OnBatteryBrightness.IsOn) & (SystemLightingGetter.OnBatteryBrightness.Brightness >= 80))
            {
                txt_Battery_Warning.Visibility = Visibility.Visible;
            }
            else
            {
                txt_Battery_Warning.Visibility = Visibility.Hidden;
            }
            // Same rule for the combined group: IsOn with brightness of 80 or more shows the link
            // warning.
            if ((SystemLightingGetter.IsOn) & (SystemLightingGetter.Brightness >= 80))
            {
                txt_Battery_Warning_Link.Visibility = Visibility.Visible;
            }
            else
            {
                txt_Battery_Warning_Link.Visibility = Visibility.Hidden;
            }
            #endregion
        }

        /// <summary>
        /// Sends the plugged-in toggle state after a user click. The current state is re-read
        /// first, and only the plugged-in group is built from the controls. The battery group, the
        /// combined group, the link mode and the battery-level fields are copied from that fresh
        /// read so they are sent unchanged.
        /// </summary>
        private void btnBrightnessToggle1_Click(object sender, RoutedEventArgs e)
        {
            if (objBrightnessClient != null && SystemLightingGetter != null)
            {
                try
                {
                    // Refreshing before building means fields changed elsewhere since the last
                    // load are not overwritten with stale values.
                    SystemLightingGetter = objBrightnessClient.GetByDeviceHandle(objDevice.Handle);
                    // The nested group objects are assigned through directly, which relies on
                    // SystemLighting's constructor creating them.
                    SystemLighting setting = new SystemLighting();
                    setting.Device = objDevice.ConvertDevice();
                    setting.PluggedInBrightness.IsOn = btnBrightnessToggle1.IsChecked ?? false;
                    // The (uint) cast truncates the slider's double, so 57.9 is sent as 57.
                    setting.PluggedInBrightness.Brightness = (uint)BrightnessSlider1.Value;
                    // Translates the combo index back to the effect name; index 0 becomes
                    // "breathing".
                    setting.PluggedInBrightness.LogoEffect = InvertLogoEffectMap[cmbLogoLighting1.SelectedIndex];
                    setting.OnBatteryBrightness.IsOn = SystemLightingGetter.OnBatteryBrightness.IsOn;
                    setting.OnBatteryBrightness.Brightness = SystemLightingGetter.OnBatteryBrightness.Brightness;
                    setting.OnBatteryBrightness.LogoEffect = SystemLightingGetter.OnBatteryBrightness.LogoEffect;
                    setting.IsOn = SystemLightingGetter.IsOn;
                    setting.Brightness = SystemLightingGetter.Brightness;
                    setting.LogoEffect = SystemLightingGetter.LogoEffect;
                    setting.IsLinked = SystemLightingGetter.IsLinked;
                    setting.TurnOffOnBatteryLevel.Percentage = SystemLightingGetter.TurnOffOnBatteryLevel.Percentage;
                    setting.TurnOffOnBatteryLevel.State = SystemLightingGetter.TurnOffOnBatteryLevel.State;
                    // The profile travels with every write so the setting is stored against it.
                    setting.Profile = GetSetProfile;
                    // Set receives the whole object, not a delta, which is why every field is
                    // filled above.
                    objBrightnessClient.Set(setting);
                    // The slider and labels follow the toggle immediately, without waiting for
                    // another read.
                    if ((bool)btnBrightnessToggle1.IsChecked)
                    {
                        BrightnessSlider1.IsEnabled = true;
                        gridBrightnessLabels1.IsEnabled = true; //#A1
                    }
                    else
                    {
                        BrightnessSlider1.IsEnabled = false;
                        gridBrightnessLabels1.IsEnabled = false; //#A1
                    }

                    // SystemLightingGetter was read before Set, so the plugged-in part uses the
                    // toggle's new state in place of the stored value. The other parts still come
                    // from the read.
                    IsSystemBrightnessEnabled = SystemLightingGetter.IsLinked && SystemLightingGetter.IsOn ||
                        !SystemLightingGetter.IsLinked && ((bool)btnBrightnessToggle1.IsChecked || SystemLightingGetter.OnBatteryBrightness.IsOn);
                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
                }
            }
        }


        /// <summary>
        /// Builds the same write as btnBrightnessToggle1_Click but runs only while
        /// _isBrightnessChanged is true, that is, when Dec_OnBrightnessChanged checks the toggle.
        /// Checked is raised only on a change to checked, so an already checked toggle sends
        /// nothing here.
        /// </summary>
        private void btnBrightnessToggle1_Checked(object sender, RoutedEventArgs e)
        {
            // Without the _isBrightnessChanged condition, user clicks would write twice, once here
            // and once in the Click handler.
            if (objBrightnessClient != null && SystemLightingGetter != null && _isBrightnessChanged)
            {
                try
                {
                    SystemLightingGetter = objBrightnessClient.GetByDeviceHandle(objDevice.Handle);
                    SystemLighting setting = new SystemLighting();
                    setting.Device = objDevice.ConvertDevice();
                    setting.PluggedInBrightness.IsOn = btnBrightnessToggle1.IsChecked ?? false;
                    setting.PluggedInBrightness.Brightness = (uint)BrightnessSlider1.Value;
                    setting.PluggedInBrightness.LogoEffect = InvertLogoEffectMap[cmbLogoLighting1.SelectedIndex];
                    setting.OnBatteryBrightness.IsOn = SystemLightingGetter.OnBatteryBrightness.IsOn;
                    setting.OnBatteryBrightness.Brightness = SystemLightingGetter.OnBatteryBrightness.Brightness;
                    setting.OnBatteryBrightness.LogoEffect = SystemLightingGetter.OnBatteryBrightness.LogoEffect;
                    setting.IsOn = SystemLightingGetter.IsOn;
                    setting.Brightness = SystemLightingGetter.Brightness;
                    setting.LogoEffect = SystemLightingGetter.LogoEffect;
                    setting.IsLinked = SystemLightingGetter.IsLinked;
                    setting.TurnOffOnBatteryLevel.Percentage = SystemLightingGetter.TurnOffOnBatteryLevel.Percentage;
                    setting.TurnOffOnBatteryLevel.State = SystemLightingGetter.TurnOffOnBatteryLevel.State;
                    setting.Profile = GetSetProfile;
                    objBrightnessClient.Set(setting);
                    if ((bool)btnBrightnessToggle1.IsChecked)
                    {
                        BrightnessSlider1.IsEnabled = true;
                        gridBrightnessLabels1.IsEnabled = true; //#A1
                    }
                    else
                    {
                        BrightnessSlider1.IsEnabled = false;
                        gridBrightnessLabels1.IsEnabled = false; //#A1
                    }

                    IsSystemBrightnessEnabled = SystemLightingGetter.IsLinked && SystemLightingGetter.IsOn ||
                        !SystemLightingGetter.IsLinked && ((bool)btnBrightnessToggle1.IsChecked || SystemLightingGetter.OnBatteryBrightness.IsOn);
                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Sends the on-battery toggle state after a user click. Only the battery group is built
        /// from the controls; every other field is copied from a fresh read.
        /// </summary>
        private void btnBrightnessToggle2_Click(object sender, RoutedEventArgs e)
        {
            if (objBrightnessClient != null && SystemLightingGetter != null)
            {
                try
                {
                    SystemLightingGetter = objBrightnessClient.GetByDeviceHandle(objDevice.Handle);
                    SystemLighting setting = new SystemLighting();
                    setting.Device = objDevice.ConvertDevice();
                    setting.PluggedInBrightness.IsOn = SystemLightingGetter.PluggedInBrightness.IsOn;
                    setting.PluggedInBrightness.Brightness = SystemLightingGetter.PluggedInBrightness.Brightness;
                    setting.PluggedInBrightness.LogoEffect = SystemLightingGetter.PluggedInBrightness.LogoEffect;
                    // A null IsChecked is sent as off.
                    setting.OnBatteryBrightness.IsOn = btnBrightnessToggle2.IsChecked ?? false;
                    setting.OnBatteryBrightness.Brightness = (uint)BrightnessSlider2.Value;
                    setting.OnBatteryBrightness.LogoEffect = InvertLogoEffectMap[cmbLogoLighting2.SelectedIndex];
                    setting.IsOn = SystemLightingGetter.IsOn;
                    setting.Brightness = SystemLightingGetter.Brightness;
                    setting.LogoEffect = SystemLightingGetter.LogoEffect;
                    setting.IsLinked = SystemLightingGetter.IsLinked;
                    setting.TurnOffOnBatteryLevel.Percentage = SystemLightingGetter.TurnOffOnBatteryLevel.Percentage;
                    setting.TurnOffOnBatteryLevel.State = SystemLightingGetter.TurnOffOnBatteryLevel.State;
                    setting.Profile = GetSetProfile;
                    objBrightnessClient.Set(setting);
                    if ((bool)btnBrightnessToggle2.IsChecked)
                    {
                        BrightnessSlider2.IsEnabled = true;
                        gridBrightnessLabels2.IsEnabled = true; //#B1
                    }
                    else
                    {
                        BrightnessSlider2.IsEnabled = false;
                        gridBrightnessLabels2.IsEnabled = false; //#B1
                    }

                    // The battery part uses the toggle's new state because SystemLightingGetter
                    // holds the values read before this Set.
                    IsSystemBrightnessEnabled = SystemLightingGetter.IsLinked && SystemLightingGetter.IsOn ||
                        !SystemLightingGetter.IsLinked && (SystemLightingGetter.PluggedInBrightness.IsOn || (bool)btnBrightnessToggle2.IsChecked);

                    // The warning combines the toggle's new state with the battery brightness read
                    // before the write. For example, toggle on with a stored 80 shows it, and
                    // toggle off hides it whatever the brightness.
                    if (((bool)btnBrightnessToggle2.IsChecked) && (SystemLightingGetter.OnBatteryBrightness.Brightness >= 80))
                    {
                        txt_Battery_Warning.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        txt_Battery_Warning.Visibility = Visibility.Hidden;
                    }
                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Event-driven twin of btnBrightnessToggle2_Click. It writes only while
        /// Dec_OnBrightnessChanged has _isBrightnessChanged raised and checks this toggle.
        /// </summary>
        private void btnBrightnessToggle2_Checked(object sender, RoutedEventArgs e)
        {
            if (objBrightnessClient != null && SystemLightingGetter != null && _isBrightnessChanged)
            {
                try
                {
                    SystemLightingGetter = objBrightnessClient.GetByDeviceHandle(objDevice.Handle);
                    SystemLighting setting = new SystemLighting();
                    setting.Device = objDevice.ConvertDevice();
                    setting.PluggedInBrightness.IsOn = SystemLightingGetter.PluggedInBrightness.IsOn;
                    setting.PluggedInBrightness.Brightness = SystemLightingGetter.PluggedInBrightness.Brightness;
                    setting.PluggedInBrightness.LogoEffect = SystemLightingGetter.PluggedInBrightness.LogoEffect;
                    setting.OnBatteryBrightness.IsOn = btnBrightnessToggle2.IsChecked ?? false;
                    setting.OnBatteryBrightness.Brightness = (uint)BrightnessSlider2.Value;
                    setting.OnBatteryBrightness.LogoEffect = InvertLogoEffectMap[cmbLogoLighting2.SelectedIndex];
                    setting.IsOn = SystemLightingGetter.IsOn;
                    setting.Brightness = SystemLightingGetter.Brightness;
                    setting.LogoEffect = SystemLightingGetter.LogoEffect;
                    setting.IsLinked = SystemLightingGetter.IsLinked;
                    setting.TurnOffOnBatteryLevel.Percentage = SystemLightingGetter.TurnOffOnBatteryLevel.Percentage;
                    setting.TurnOffOnBatteryLevel.State = SystemLightingGetter.TurnOffOnBatteryLevel.State;
                    setting.Profile = GetSetProfile;
                    objBrightnessClient.Set(setting);
                    if ((bool)btnBrightnessToggle2.IsChecked)
                    {
                        BrightnessSlider2.IsEnabled = true;
                        gridBrightnessLabels2.IsEnabled = true; //#B1
                    }
                    else
                    {
                        BrightnessSlider2.IsEnabled = false;
                        gridBrightnessLabels2.IsEnabled = false; //#B1
                    }

                    IsSystemBrightnessEnabled = SystemLightingGetter.IsLinked && SystemLightingGetter.IsOn ||
                        !SystemLightingGetter.IsLinked && (SystemLightingGetter.PluggedInBrightness.IsOn || (bool)btnBrightnessToggle2.IsChecked);

                    if (((bool)btnBrightnessToggle2.IsChecked) && (SystemLightingGetter.OnBatteryBrightness.Brightness >= 80))
                    {
                        txt_Battery_Warning.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        txt_Battery_Warning.Visibility = Visibility.Hidden;
                    }
                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Sends the combined group's toggle state after a user click. IsOn, Brightness and
        /// LogoEffect come from the third set of controls, and both separate groups are copied from
        /// a fresh read.
        /// </summary>
        private void btnBrightnessToggle3_Click(object sender, RoutedEventArgs e)
        {
            if (objBrightnessClient != null && SystemLightingGetter != null)
            {
                try
                {
                    SystemLightingGetter = objBrightnessClient.GetByDeviceHandle(objDevice.Handle);
                    SystemLighting setting = new SystemLighting();
                    setting.Device = objDevice.ConvertDevice();
                    setting.PluggedInBrightness.IsOn = SystemLightingGetter.PluggedInBrightness.IsOn;
                    setting.PluggedInBrightness.Brightness = SystemLightingGetter.PluggedInBrightness.Brightness;
                    setting.PluggedInBrightness.LogoEffect = SystemLightingGetter.PluggedInBrightness.LogoEffect;
                    setting.OnBatteryBrightness.IsOn = SystemLightingGetter.OnBatteryBrightness.IsOn;
                    setting.OnBatteryBrightness.Brightness = SystemLightingGetter.OnBatteryBrightness.Brightness;
                    setting.OnBatteryBrightness.LogoEffect = SystemLightingGetter.OnBatteryBrightness.LogoEffect;
                    // The combined group is represented by the top-level IsOn, Brightness and
                    // LogoEffect of SystemLighting, not by a nested object.
                    setting.IsOn = btnBrightnessToggle3.IsChecked ?? false;
                    setting.Brightness = (uint)BrightnessSlider3.Value;
                    setting.LogoEffect = InvertLogoEffectMap[cmbLogoLighting3.SelectedIndex];
                    setting.IsLinked = SystemLightingGetter.IsLinked;
                    setting.TurnOffOnBatteryLevel.Percentage = SystemLightingGetter.TurnOffOnBatteryLevel.Percentage;
                    setting.TurnOffOnBatteryLevel.State = SystemLightingGetter.TurnOffOnBatteryLevel.State;
                    setting.Profile = GetSetProfile;
                    objBrightnessClient.Set(setting);
                    if ((bool)btnBrightnessToggle3.IsChecked)
                    {
                        BrightnessSlider3.IsEnabled = true;
                        gridBrightnessLabels3.IsEnabled = true; //#C1
                    }
                    else
                    {
                        BrightnessSlider3.IsEnabled = false;
                        gridBrightnessLabels3.IsEnabled = false; //#C1
                    }

                    // In linked mode the flag follows the new toggle state. In unlinked mode it
                    // still comes from the two separate groups as read.
                    IsSystemBrightnessEnabled = SystemLightingGetter.IsLinked && ((bool)btnBrightnessToggle3.IsChecked)
                        || !SystemLightingGetter.IsLinked && (SystemLightingGetter.PluggedInBrightness.IsOn || SystemLightingGetter.OnBatteryBrightness.IsOn);

                    // The link warning pairs the new toggle state with the combined brightness
                    // read before the write. For example, on with a stored 92 shows it.
                    if (((bool)btnBrightnessToggle3.IsChecked) && (SystemLightingGetter.Brightness >= 80))
                    {
                        txt_Battery_Warning_Link.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        txt_Battery_Warning_Link.Visibility = Visibility.Hidden;
                    }
                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Event-driven twin of btnBrightnessToggle3_Click, gated by _isBrightnessChanged, so only
        /// a device event that checks the combined toggle reaches the write.
        /// </summary>
        private void btnBrightnessToggle3_Checked(object sender, RoutedEventArgs e)
        {
            if (objBrightnessClient != null && SystemLightingGetter != null && _isBrightnessChanged)
            {
                try
                {
                    SystemLightingGetter = objBrightnessClient.GetByDeviceHandle(objDevice.Handle);
                    SystemLighting setting = new SystemLighting();
                    setting.Device = objDevice.ConvertDevice();
                    setting.PluggedInBrightness.IsOn = SystemLightingGetter.PluggedInBrightness.IsOn;
                    setting.PluggedInBrightness.Brightness = SystemLightingGetter.PluggedInBrightness.Brightness;
                    setting.PluggedInBrightness.LogoEffect = SystemLightingGetter.PluggedInBrightness.LogoEffect;
                    setting.OnBatteryBrightness.IsOn = SystemLightingGetter.OnBatteryBrightness.IsOn;
                    setting.OnBatteryBrightness.Brightness = SystemLightingGetter.OnBatteryBrightness.Brightness;
                    setting.OnBatteryBrightness.LogoEffect = SystemLightingGetter.OnBatteryBrightness.LogoEffect;
                    setting.IsOn = btnBrightnessToggle3.IsChecked ?? false;
                    setting.Brightness = (uint)BrightnessSlider3.Value;
                    setting.LogoEffect = InvertLogoEffectMap[cmbLogoLighting3.SelectedIndex];
                    setting.IsLinked = SystemLightingGetter.IsLinked;
                    setting.TurnOffOnBatteryLevel.Percentage = SystemLightingGetter.TurnOffOnBatteryLevel.Percentage;
                    setting.TurnOffOnBatteryLevel.State = SystemLightingGetter.TurnOffOnBatteryLevel.State;
                    setting.Profile = GetSetProfile;
                    objBrightnessClient.Set(setting);
                    if ((bool)btnBrightnessToggle3.IsChecked)
                    {
                        BrightnessSlider3.IsEnabled = true;
                        gridBrightnessLabels3.IsEnabled = true; //#C1
                    }
                    else
                    {
                        BrightnessSlider3.IsEnabled = false;
                        gridBrightnessLabels3.IsEnabled = false; //#C1
                    }

                    IsSystemBrightnessEnabled = SystemLightingGetter.IsLinked && ((bool)btnBrightnessToggle3.IsChecked)
                        || !SystemLightingGetter.IsLinked && (SystemLightingGetter.PluggedInBrightness.IsOn || SystemLightingGetter.OnBatteryBrightness.IsOn);

                    if (((bool)btnBrightnessToggle3.IsChecked) && (SystemLightingGetter.Brightness >= 80))
                    {
                        txt_Battery_Warning_Link.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        txt_Battery_Warning_Link.Visibility = Visibility.Hidden;
                    }
                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
                }
            }
        }

        /// <summary>
        /// From here until DragCompleted, ValueChanged sends nothing for this slider.
        /// </summary>
        private void Slider1_DragStarted(object sender, DragStartedEventArgs e)
        {
            dragStarted1 = true;
        }

        private void Slider2_DragStarted(object sender, DragStartedEventArgs e)
        {
            dragStarted2 = true;
        }

        private void Slider3_DragStarted(object sender, DragStartedEventArgs e)
        {
            dragStarted3 = true;
        }

        /// <summary>
        /// Writes the plugged-in brightness for non-drag changes such as a click on the track or a
        /// key press. It does nothing during a drag or while code is setting the value, and each
        /// qualifying change is one Set call.
        /// </summary>
        private void Slider1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // & evaluates both sides, which gives the same result as && for bools. Both conditions
            // must hold for the write.
            if (!dragStarted1 & _isUiCall)
            {
                if (objBrightnessClient != null && SystemLightingGetter != null)
                {
                    try
                    {
                        SystemLightingGetter = objBrightnessClient.GetByDeviceHandle(objDevice.Handle);
                        SystemLighting setting = new SystemLighting();
                        setting.Device = objDevice.ConvertDevice();
                        // The value is taken from the sender, so this handler must be attached to
                        // a Slider. Convert.ToUInt32 rounds to the nearest integer, ties to even,
                        // so 57.6 is sent as 58, whereas the (uint) casts elsewhere would send 57.
                        setting.PluggedInBrightness.Brightness = Convert.ToUInt32(((Slider)sender).Value);
                        setting.PluggedInBrightness.IsOn = btnBrightnessToggle1.IsChecked ?? false;
                        setting.PluggedInBrightness.LogoEffect = InvertLogoEffectMap[cmbLogoLighting1.SelectedIndex];
                        setting.OnBatteryBrightness.IsOn = SystemLightingGetter.OnBatteryBrightness.IsOn;
                        setting.OnBatteryBrightness.Brightness = SystemLightingGetter.OnBatteryBrightness.Brightness;
                        setting.OnBatteryBrightness.LogoEffect = SystemLightingGetter.OnBatteryBrightness.LogoEffect;
                        setting.IsOn = SystemLightingGetter.IsOn;
                        setting.Brightness = SystemLightingGetter.Brightness;
                        setting.LogoEffect = SystemLightingGetter.LogoEffect;
                        setting.IsLinked = SystemLightingGetter.IsLinked;
                        setting.TurnOffOnBatteryLevel.Percentage = SystemLightingGetter.TurnOffOnBatteryLevel.Percentage;
                        setting.TurnOffOnBatteryLevel.State = SystemLightingGetter.TurnOffOnBatteryLevel.State;
                        setting.Profile = GetSetProfile;
                        objBrightnessClient.Set(setting);
                    }
                    catch (Exception ex)
                    {
                        RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Battery counterpart of Slider1_ValueChanged. It also refreshes the battery warning from
        /// the value just sent.
        /// </summary>
        private void Slider2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!dragStarted2 & _isUiCall)
            {
                if (objBrightnessClient != null && SystemLightingGetter != null)
                {
                    try
                    {
                        SystemLightingGetter = objBrightnessClient.GetByDeviceHandle(objDevice.Handle);
                        SystemLighting setting = new SystemLighting();
                        setting.Device = objDevice.ConvertDevice();
                        setting.PluggedInBrightness.IsOn = SystemLightingGetter.PluggedInBrightness.IsOn;
                        setting.PluggedInBrightness.Brightness = SystemLightingGetter.PluggedInBrightness.Brightness;
                        setting.PluggedInBrightness.LogoEffect = SystemLightingGetter.PluggedInBrightness.LogoEffect;
                        setting.OnBatteryBrightness.Brightness = Convert.ToUInt32(((Slider)sender).Value);
                        setting.OnBatteryBrightness.IsOn = btnBrightnessToggle2.IsChecked ?? false;
                        setting.OnBatteryBrightness.LogoEffect = InvertLogoEffectMap[cmbLogoLighting2.SelectedIndex];
                        setting.IsOn = SystemLightingGetter.IsOn;
                        setting.Brightness = SystemLightingGetter.Brightness;
                        setting.LogoEffect = SystemLightingGetter.LogoEffect;
                        setting.IsLinked = SystemLightingGetter.IsLinked;
                        setting.TurnOffOnBatteryLevel.Percentage = SystemLightingGetter.TurnOffOnBatteryLevel.Percentage;
                        setting.TurnOffOnBatteryLevel.State = SystemLightingGetter.TurnOffOnBatteryLevel.State;
                        setting.Profile = GetSetProfile;
                        objBrightnessClient.Set(setting);
                        // The warning uses the rounded value that was sent. For example, 79.6
                        // rounds to 80 and shows the warning.
                        if (Convert.ToUInt32(((Slider)sender).Value) >= 80)
                        {
                            txt_Battery_Warning.Visibility = Visibility.Visible;

                        }
                        else
                        {
                            txt_Battery_Warning.Visibility = Visibility.Hidden;
                        }
                    }
                    catch (Exception ex)
                    {
                        RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Combined-group counterpart. It writes the top-level Brightness and updates the link
        /// warning.
        /// </summary>
        private void Slider3_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!dragStarted3 & _isUiCall)
            {
                if (objBrightnessClient != null && SystemLightingGetter != null)
                {
                    try
                    {
                        SystemLightingGetter = objBrightnessClient.GetByDeviceHandle(objDevice.Handle);
                        SystemLighting setting = new SystemLighting();
                        setting.Device = objDevice.ConvertDevice();
                        setting.PluggedInBrightness.IsOn = SystemLightingGetter.PluggedInBrightness.IsOn;
                        setting.PluggedInBrightness.Brightness = SystemLightingGetter.PluggedInBrightness.Brightness;
                        setting.PluggedInBrightness.LogoEffect = SystemLightingGetter.PluggedInBrightness.LogoEffect;
                        setting.OnBatteryBrightness.IsOn = SystemLightingGetter.OnBatteryBrightness.IsOn;
                        setting.OnBatteryBrightness.Brightness = SystemLightingGetter.OnBatteryBrightness.Brightness;
                        setting.OnBatteryBrightness.LogoEffect = SystemLightingGetter.OnBatteryBrightness.LogoEffect;
                        setting.Brightness = Convert.ToUInt32(((Slider)sender).Value);
                        setting.IsOn = btnBrightnessToggle3.IsChecked ?? false;
                        setting.LogoEffect = InvertLogoEffectMap[cmbLogoLighting3.SelectedIndex];
                        setting.IsLinked = SystemLightingGetter.IsLinked;
                        setting.TurnOffOnBatteryLevel.Percentage = SystemLightingGetter.TurnOffOnBatteryLevel.Percentage;
                        setting.TurnOffOnBatteryLevel.State = SystemLightingGetter.TurnOffOnBatteryLevel.State;
                        setting.Profile = GetSetProfile;
                        objBrightnessClient.Set(setting);

                        // The same inclusive threshold of 80 applies to the link warning, using
                        // the rounded slider value.
                        if (Convert.ToUInt32(((Slider)sender).Value) >= 80)
                        {
                            txt_Battery_Warning_Link.Visibility = Visibility.Visible;

                        }
                        else
                        {
                            txt_Battery_Warning_Link.Visibility = Visibility.Hidden;
                        }
                    }
                    catch (Exception ex)
                    {
                        RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Sends the plugged-in value once when a drag ends. This write replaces all the
        /// ValueChanged writes skipped during the drag, and it is not gated by _isUiCall.
        /// </summary>
        private void Slider1_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (objBrightnessClient != null && SystemLightingGetter != null)
            {
                try
                {
                    SystemLightingGetter = objBrightnessClient.GetByDeviceHandle(objDevice.Handle);
                    SystemLighting setting = new SystemLighting();
                    setting.Device = objDevice.ConvertDevice();
                    // The final thumb position is rounded with Convert.ToUInt32, the same as in
                    // ValueChanged.
                    setting.PluggedInBrightness.Brightness = Convert.ToUInt32(((Slider)sender).Value);
                    setting.PluggedInBrightness.IsOn = btnBrightnessToggle1.IsChecked ?? false;
                    setting.PluggedInBrightness.LogoEffect = InvertLogoEffectMap[cmbLogoLighting1.SelectedIndex];
                    setting.OnBatteryBrightness.IsOn = SystemLightingGetter.OnBatteryBrightness.IsOn;
                    setting.OnBatteryBrightness.Brightness = SystemLightingGetter.OnBatteryBrightness.Brightness;
                    setting.OnBatteryBrightness.LogoEffect = SystemLightingGetter.OnBatteryBrightness.LogoEffect;
                    setting.IsOn = SystemLightingGetter.IsOn;
                    setting.Brightness = SystemLightingGetter.Brightness;
                    setting.LogoEffect = SystemLightingGetter.LogoEffect;
                    setting.IsLinked = SystemLightingGetter.IsLinked;
                    setting.TurnOffOnBatteryLevel.Percentage = SystemLightingGetter.TurnOffOnBatteryLevel.Percentage;
                    setting.TurnOffOnBatteryLevel.State = SystemLightingGetter.TurnOffOnBatteryLevel.State;
                    setting.Profile = GetSetProfile;
                    objBrightnessClient.Set(setting);

                    // Clearing the flag lets later non-drag changes write again through
                    // Slider1_ValueChanged.
                    dragStarted1 = false;
                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Battery counterpart of Slider1_DragCompleted. It writes once at drag end, refreshes the
        /// battery warning and clears dragStarted2.
        /// </summary>
        private void Slider2_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (objBrightnessClient != null && SystemLightingGetter != null)
            {
                try
                {
                    SystemLightingGetter = objBrightnessClient.GetByDeviceHandle(objDevice.Handle);
                    SystemLighting setting = new SystemLighting();
                    setting.Device = objDevice.ConvertDevice();
                    setting.PluggedInBrightness.IsOn = SystemLightingGetter.PluggedInBrightness.IsOn;
                    setting.PluggedInBrightness.Brightness = SystemLightingGetter.PluggedInBrightness.Brightness;
                    setting.PluggedInBrightness.LogoEffect = SystemLightingGetter.PluggedInBrightness.LogoEffect;
                    setting.OnBatteryBrightness.Brightness = Convert.ToUInt32(((Slider)sender).Value);
                    setting.OnBatteryBrightness.IsOn = btnBrightnessToggle2.IsChecked ?? false;
                    setting.OnBatteryBrightness.LogoEffect = InvertLogoEffectMap[cmbLogoLighting2.SelectedIndex];
                    setting.IsOn = SystemLightingGetter.IsOn;
                    setting.Brightness = SystemLightingGetter.Brightness;
                    setting.LogoEffect = SystemLightingGetter.LogoEffect;
                    setting.IsLinked = SystemLightingGetter.IsLinked;
                    setting.TurnOffOnBatteryLevel.Percentage = SystemLightingGetter.TurnOffOnBatteryLevel.Percentage;
                    setting.TurnOffOnBatteryLevel.State = SystemLightingGetter.TurnOffOnBatteryLevel.State;
                    setting.Profile = GetSetProfile;
                    objBrightnessClient.Set(setting);
                    if (Convert.ToUInt32(((Slider)sender).Value) >= 80)
                    {
                        txt_Battery_Warning.Visibility = Visibility.Visible;

                    }
                    else
                    {
                        txt_Battery_Warning.Visibility = Visibility.Hidden;
                    }

                    // Re-enables per-change writes for the battery slider.
                    dragStarted2 = false;
                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Combined counterpart. It writes the top-level Brightness once at drag end, refreshes the
        /// link warning and clears dragStarted3.
        /// </summary>
        private void Slider3_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (objBrightnessClient != null && SystemLightingGetter != null)
            {
                try
                {
                    SystemLightingGetter = objBrightnessClient.GetByDeviceHandle(objDevice.Handle);
                    SystemLighting setting = new SystemLighting();
                    setting.Device = objDevice.ConvertDevice();
                    setting.PluggedInBrightness.IsOn = SystemLightingGetter.PluggedInBrightness.IsOn;
                    setting.PluggedInBrightness.Brightness = SystemLightingGetter.PluggedInBrightness.Brightness;
                    setting.PluggedInBrightness.LogoEffect = SystemLightingGetter.PluggedInBrightness.LogoEffect;
                    setting.OnBatteryBrightness.IsOn = SystemLightingGetter.OnBatteryBrightness.IsOn;
                    setting.OnBatteryBrightness.Brightness = SystemLightingGetter.OnBatteryBrightness.Brightness;
                    setting.OnBatteryBrightness.LogoEffect = SystemLightingGetter.OnBatteryBrightness.LogoEffect;
                    setting.Brightness = Convert.ToUInt32(((Slider)sender).Value);
                    setting.IsOn = btnBrightnessToggle3.IsChecked ?? false;
                    setting.LogoEffect = InvertLogoEffectMap[cmbLogoLighting3.SelectedIndex];
                    setting.IsLinked = SystemLightingGetter.IsLinked;
                    setting.TurnOffOnBatteryLevel.Percentage = SystemLightingGetter.TurnOffOnBatteryLevel.Percentage;
                    setting.TurnOffOnBatteryLevel.State = SystemLightingGetter.TurnOffOnBatteryLevel.State;
                    setting.Profile = GetSetProfile;
                    objBrightnessClient.Set(setting);
                    if (Convert.ToUInt32(((Slider)sender).Value) >= 80)
                    {
                        txt_Battery_Warning_Link.Visibility = Visibility.Visible;

                    }
                    else
                    {
                        txt_Battery_Warning_Link.Visibility = Visibility.Hidden;
                    }

                    // Re-enables per-change writes for the combined slider.
                    dragStarted3 = false;
                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Switches between linked and separate modes. The tabs are swapped first, then all
        /// brightness fields are copied from a fresh read and only IsLinked is changed. The enabled
        /// flag and the warnings are then recomputed for the new mode.
        /// </summary>
        private void btnLinkToggle_Click(object sender, RoutedEventArgs e)
        {
            if (objBrightnessClient != null && SystemLightingGetter != null)
            {
                try
                {
                    SystemLightingGetter = objBrightnessClient.GetByDeviceHandle(objDevice.Handle);
                    // Convert.ToBoolean receives the nullable boxed as an object, and a null
                    // IsChecked becomes false, meaning unlinked.
                    bool islinked = Convert.ToBoolean(btnLinkToggle.IsChecked);
                    if (islinked)
                    {
                        tabControlCombined.Visibility = Visibility.Visible;
                        tabControlSeperate.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        tabControlSeperate.Visibility = Visibility.Visible;
                        tabControlCombined.Visibility = Visibility.Collapsed;
                    }
                    SystemLighting setting = new SystemLighting();
                    setting.Device = objDevice.ConvertDevice();
                    setting.PluggedInBrightness.IsOn = SystemLightingGetter.PluggedInBrightness.IsOn;
                    setting.PluggedInBrightness.Brightness = SystemLightingGetter.PluggedInBrightness.Brightness;
                    setting.PluggedInBrightness.LogoEffect = SystemLightingGetter.PluggedInBrightness.LogoEffect;
                    setting.OnBatteryBrightness.IsOn = SystemLightingGetter.OnBatteryBrightness.IsOn;
                    setting.OnBatteryBrightness.Brightness = SystemLightingGetter.OnBatteryBrightness.Brightness;
                    setting.OnBatteryBrightness.LogoEffect = SystemLightingGetter.OnBatteryBrightness.LogoEffect;
                    setting.IsOn = SystemLightingGetter.IsOn;
                    setting.Brightness = SystemLightingGetter.Brightness;
                    setting.LogoEffect = SystemLightingGetter.LogoEffect;
                    setting.IsLinked = islinked;
                    setting.TurnOffOnBatteryLevel.Percentage = SystemLightingGetter.TurnOffOnBatteryLevel.Percentage;
                    setting.TurnOffOnBatteryLevel.State = SystemLightingGetter.TurnOffOnBatteryLevel.State;
                    setting.Profile = GetSetProfile;
                    objBrightnessClient.Set(setting);

                    // Uses the new link state with the stored group values. For example, switching
                    // to linked while the combined IsOn is false gives false even if both separate
                    // groups are on.
                    IsSystemBrightnessEnabled = islinked && SystemLightingGetter.IsOn ||
                        !islinked && (SystemLightingGetter.PluggedInBrightness.IsOn || SystemLightingGetter.OnBatteryBrightness.IsOn);

                    // Only the warning belonging to the newly visible tab is evaluated, using
                    // stored state and the inclusive threshold of 80.
                    if (islinked)
                    {
                        if ((SystemLightingGetter.IsOn) & (SystemLightingGetter.Brightness >= 80))
                        {
                            txt_Battery_Warning_Link.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            txt_Battery_Warning_Link.Visibility = Visibility.Hidden;
                        }
                    }
                    else
                    {
                        if ((SystemLightingGetter.OnBatteryBrightness.IsOn) & (SystemLightingGetter.OnBatteryBrightness.Brightness >= 80))
                        {
                            txt_Battery_Warning.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            txt_Battery_Warning.Visibility = Visibility.Hidden;
                        }
                        // The combined tab is collapsed in separate mode, so its warning is also
                        // hidden.
                        txt_Battery_Warning_Link.Visibility = Visibility.Hidden;
                    }
                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Returns without setting e.Handled, so mouse-wheel input keeps its normal routing.
        /// </summary>
        private void Slider_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            return;
        }

        /// <summary>
        /// Merges the localized string resources for the current culture into this control's
        /// resources. For example, culture "fr-FR" loads StringResources.fr-FR.xaml from the
        /// CommonResources assembly. An empty or null culture skips loading, and a failure to load
        /// the dictionary is silently ignored.
        /// </summary>
        private void SetLanguageDictionary()
        {
            try
            {
                string culture = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture;
                if (!string.IsNullOrEmpty(culture))
                {
                    string dicFile = string.Format(@"pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources.{0}.xaml", culture);
                    ResourceDictionary dic = new ResourceDictionary();
                    // Assigning Source loads the dictionary immediately, so a missing resource
                    // throws here inside the try block.
                    dic.Source = new Uri(dicFile, UriKind.Absolute);
                    // Merged dictionaries are added to this control only, so the strings override
                    // lookups for its own elements.
                    this.Resources.MergedDictionaries.Add(dic);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// A click does nothing itself; the tooltip is driven by the mouse enter, leave and up
        /// handlers.
        /// </summary>
        private void HelpBtn_Click(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Hovering opens the help tooltip to the right of helpBtn.
        /// </summary>
        private void helpBtn_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = PlacementMode.Right;
        }

        /// <summary>
        /// Leaving the button closes the tooltip, whichever handler opened it.
        /// </summary>
        private void helpBtn_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            HelpBtnTooltip.IsOpen = false;
        }

        /// <summary>
        /// Releasing a mouse button over the help button opens the tooltip again with the same
        /// placement as hovering.
        /// </summary>
        private void helpBtn_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = PlacementMode.Right;
        }
        /// <summary>
        /// Sends the plugged-in logo effect after a selection change. The plugged-in brightness and
        /// toggle come from the controls, and the other fields are copied from a fresh read. No
        /// _isUiCall check is made, so selection changes caused by a load also write.
        /// </summary>
        private void cmbLogoLighting1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (objBrightnessClient != null && SystemLightingGetter != null)
            {
                try
                {
                    SystemLightingGetter = objBrightnessClient.GetByDeviceHandle(objDevice.Handle);
                    SystemLighting setting = new SystemLighting();
                    setting.Device = objDevice.ConvertDevice();
                    setting.PluggedInBrightness.Brightness = (uint)BrightnessSlider1.Value;
                    setting.PluggedInBrightness.IsOn = btnBrightnessToggle1.IsChecked ?? false;
                    // The new SelectedIndex is mapped to a name; an index of -1 throws and is
                    // logged.
                    setting.PluggedInBrightness.LogoEffect = InvertLogoEffectMap[cmbLogoLighting1.SelectedIndex];
                    setting.OnBatteryBrightness.IsOn = SystemLightingGetter.OnBatteryBrightness.IsOn;
                    setting.OnBatteryBrightness.Brightness = SystemLightingGetter.OnBatteryBrightness.Brightness;
                    setting.OnBatteryBrightness.LogoEffect = SystemLightingGetter.OnBatteryBrightness.LogoEffect;
                    setting.IsOn = SystemLightingGetter.IsOn;
                    setting.Brightness = SystemLightingGetter.Brightness;
                    setting.LogoEffect = SystemLightingGetter.LogoEffect;
                    setting.IsLinked = SystemLightingGetter.IsLinked;
                    setting.TurnOffOnBatteryLevel.Percentage = SystemLightingGetter.TurnOffOnBatteryLevel.Percentage;
                    setting.TurnOffOnBatteryLevel.State = SystemLightingGetter.TurnOffOnBatteryLevel.State;
                    setting.Profile = GetSetProfile;
                    objBrightnessClient.Set(setting);
                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Battery counterpart. It builds the battery group from slider 2, toggle 2 and combo 2,
        /// and copies the other fields from a fresh read.
        /// </summary>
        private void cmbLogoLighting2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (objBrightnessClient != null && SystemLightingGetter != null)
            {
                try
                {
                    SystemLightingGetter = objBrightnessClient.GetByDeviceHandle(objDevice.Handle);
                    SystemLighting setting = new SystemLighting();
                    setting.Device = objDevice.ConvertDevice();
                    setting.PluggedInBrightness.IsOn = SystemLightingGetter.PluggedInBrightness.IsOn;
                    setting.PluggedInBrightness.Brightness = SystemLightingGetter.PluggedInBrightness.Brightness;
                    setting.PluggedInBrightness.LogoEffect = SystemLightingGetter.PluggedInBrightness.LogoEffect;
                    setting.OnBatteryBrightness.Brightness = (uint)BrightnessSlider2.Value;
                    setting.OnBatteryBrightness.IsOn = btnBrightnessToggle2.IsChecked ?? false;
                    setting.OnBatteryBrightness.LogoEffect = InvertLogoEffectMap[cmbLogoLighting2.SelectedIndex];
                    setting.IsOn = SystemLightingGetter.IsOn;
                    setting.Brightness = SystemLightingGetter.Brightness;
                    setting.LogoEffect = SystemLightingGetter.LogoEffect;
                    setting.IsLinked = SystemLightingGetter.IsLinked;
                    setting.TurnOffOnBatteryLevel.Percentage = SystemLightingGetter.TurnOffOnBatteryLevel.Percentage;
                    setting.TurnOffOnBatteryLevel.State = SystemLightingGetter.TurnOffOnBatteryLevel.State;
                    setting.Profile = GetSetProfile;
                    objBrightnessClient.Set(setting);
                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Combined counterpart. It writes the top-level Brightness, IsOn and LogoEffect from the
        /// third set of controls and copies both separate groups from a fresh read.
        /// </summary>
        private void cmbLogoLighting3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (objBrightnessClient != null && SystemLightingGetter != null)
            {
                try
                {
                    SystemLightingGetter = objBrightnessClient.GetByDeviceHandle(objDevice.Handle);
                    SystemLighting setting = new SystemLighting();
                    setting.Device = objDevice.ConvertDevice();
                    setting.PluggedInBrightness.IsOn = SystemLightingGetter.PluggedInBrightness.IsOn;
                    setting.PluggedInBrightness.Brightness = SystemLightingGetter.PluggedInBrightness.Brightness;
                    setting.PluggedInBrightness.LogoEffect = SystemLightingGetter.PluggedInBrightness.LogoEffect;
                    setting.OnBatteryBrightness.IsOn = SystemLightingGetter.OnBatteryBrightness.IsOn;
                    setting.OnBatteryBrightness.Brightness = SystemLightingGetter.OnBatteryBrightness.Brightness;
                    setting.OnBatteryBrightness.LogoEffect = SystemLightingGetter.OnBatteryBrightness.LogoEffect;
                    setting.Brightness = (uint)BrightnessSlider3.Value;
                    setting.IsOn = btnBrightnessToggle3.IsChecked ?? false;
                    setting.LogoEffect = InvertLogoEffectMap[cmbLogoLighting3.SelectedIndex];
                    setting.IsLinked = SystemLightingGetter.IsLinked;
                    setting.TurnOffOnBatteryLevel.Percentage = SystemLightingGetter.TurnOffOnBatteryLevel.Percentage;
                    setting.TurnOffOnBatteryLevel.State = SystemLightingGetter.TurnOffOnBatteryLevel.State;
                    setting.Profile = GetSetProfile;
                    objBrightnessClient.Set(setting);
                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Lets bindings to IsSystemBrightnessEnabled refresh when the flag is recomputed.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name; if there are no subscribers, nothing happens.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
