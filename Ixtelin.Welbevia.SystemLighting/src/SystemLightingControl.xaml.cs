/*
 * A WPF settings panel that loads one device's LED power settings and its system-lighting battery
 * cutoff from two backend clients, shows them in checkboxes and sliders, and sends a newly built
 * settings object back on each user change. OnLoad or SetAndLoadDevice must run first, since they
 * fill objDevice, the two cached getter objects and GetSetProfile, and every handler reads these.
 * Loading pushes values into the controls with _isUICall cleared, so the slider change handlers do
 * not echo those values back to the backend. A device brightness event can untick the battery
 * checkbox, and _isBrightnessChanged lets only that path turn an Unchecked event into a backend
 * write. A small AND converter for multi-bindings sits at the end.
 */
#region "Import"

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Contract.Basic.LedPowerSettings;
using Contract.Common;
using Contract.LedPowerSettingsLib;
using Contract.System.LightingLib;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using Point = System.Windows.Point;
using Application = System.Windows.Application;
using System.Security.AccessControl;
using System.Threading;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Threading;

#endregion

namespace Ixtelin.Welbevia.SystemLighting
{
    using SystemLighting = Contract.System.LightingLib.SystemLighting;

    public partial class SystemLightingControl : UserControl, INotifyPropertyChanged
    {

        #region "variable declaration & initialization"

        /// <summary>
        /// Sequential layout matching the Win32 LASTINPUTINFO structure passed to GetLastInputInfo.
        /// cbSize must hold the structure size before the call, and dwTime receives the tick count
        /// of the last input event.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct tagLASTINPUTINFO
        {
            public uint cbSize;

            public int dwTime;
        }

        /// <summary>
        /// Win32 call that fills plii with the time of the last keyboard or mouse input. It returns
        /// false when it fails, for example when cbSize does not match the structure size.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetLastInputInfo")]
        public static extern bool GetLastInputInfo(ref tagLASTINPUTINFO plii);

        //storing previous value of slider to identify increasing or decreasing of values
        private double previousValue;
        private DispatcherTimer dispatcherTimer;
        bool isSystemLightingOff;

        /// <summary>
        /// Device whose settings are shown. SetAndLoadDevice sets it, and it must run before any
        /// handler reads the handle, the name or the device sent with each Set call.
        /// </summary>
        DeviceInfo objDevice;
        /// <summary>
        /// LED power client, used for the display and idle state; created in the constructor and
        /// never replaced.
        /// </summary>
        LedPowerSettingsClient _advancePowerSettingsClient;
        SystemLightingClient _systemLightingClient;
        /// <summary>
        /// Cached by SetAndLoadDevice. When it is null, updateControlsBinding leaves the display
        /// and idle controls untouched.
        /// </summary>
        LedPowerSettings advanceLedGetter;//for getting display and idle state and values
        /// <summary>
        /// Each battery handler fetches this again before writing, so the copied fields reflect the
        /// latest stored record rather than the one seen at load.
        /// </summary>
        SystemLighting systemLightingGetter;//for getting low battery state and value
        /// <summary>
        /// True except while updateControlsBinding runs. Both slider handlers send to the backend
        /// only when it is true, so loading values into the controls does not trigger writes.
        /// </summary>
        private bool _isUICall = true;
        /// <summary>
        /// Idle slider writes are sent only while this is false.
        /// </summary>
        bool dragStarted = false;
        /// <summary>
        /// Shared device event source from getInstance. The Loaded and Unloaded handlers add and
        /// remove the brightness subscription.
        /// </summary>
        DeviceEventsClient dec;
        /// <summary>
        /// Set only around the programmatic untick in Dec_OnBrightnessChanged.
        /// isBatteryLevelEnabled_Unchecked writes to the backend only while it is true.
        /// </summary>
        bool _isBrightnessChanged = false;

        /// <summary>
        /// Maps each idle slider position to the value sent as IdleStateValue; for example,
        /// position 300 sends 10. The slider must rest on one of these six keys, or a lookup throws
        /// KeyNotFoundException.
        /// </summary>
        Dictionary<Double, double> IdleSliderValueMapper = new Dictionary<double, double>() { { 0, 1 }, { 100, 1 }, { 200, 5 }, { 300, 10 }, { 400, 30 }, { 500, 60 } }; //slider value(s)  to Stored value throughout synapse (s to us)
        /// <summary>
        /// Reverse lookup used when loading. updateControlsBinding divides the stored
        /// IdleStateValue by 60 with integer division and looks up the quotient, so a stored 600
        /// becomes 10 and places the slider at 300. A quotient that is not a key throws.
        /// </summary>
        Dictionary<Double, double> IdleSliderValueMapperInvert = new Dictionary<double, double>() { { 0, 100 }, { 1, 100 }, { 5, 200 }, { 10, 300 }, { 30, 400 }, { 60, 500 } };//slider value to displayed value(us to s)

        /// <summary>
        /// Profile attached to every settings object sent to the backend. OnLoad sets it from the
        /// application's active profile.
        /// </summary>
        public Profile GetSetProfile { get; set; }
        #endregion

        public SystemLightingControl()
        {
            InitializeComponent();
            // Using the control itself as the data context lets the XAML bind to SliderValue.
            DataContext = this;

            _advancePowerSettingsClient = new LedPowerSettingsClient();
            _systemLightingClient = new SystemLightingClient();
            dec = DeviceEventsClient.getInstance();

            // The brightness subscription is added on Loaded and removed on Unloaded, so a control
            // taken out of the visual tree stops receiving brightness events.
            Loaded += SystemLightingControl_Loaded;
            Unloaded += SystemLightingControl_Unloaded;
        }

        async void SystemLightingControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps exactly one subscription when Loaded fires again after
            // the control re-enters the tree.
            dec.OnBrightnessChanged -= Dec_OnBrightnessChanged;
            dec.OnBrightnessChanged += Dec_OnBrightnessChanged;
        }


        void SystemLightingControl_Unloaded(object sender, RoutedEventArgs e)
        {
            dec.OnBrightnessChanged -= Dec_OnBrightnessChanged;
        }

        /// <summary>
        /// Monitor if the battery percentage is already below or equals the percentage set in the textbox. If text changed event is not fired after brightness is set 0 from synapse app UI.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="value"></param>
        void Dec_OnBrightnessChanged(Device device, int value)
        {
            // Events for other devices are ignored. The match compares against the application's
            // current device in converted form.
            if (device.Equals(ApplicationSetting._instance.CurrentDevice.ConvertDevice()))
            {
                // The event can arrive on a thread other than the UI thread, so the control access
                // is marshalled through the dispatcher synchronously.
                this.Dispatcher.Invoke(() =>
                {
                    // BatteryLifePercent is a fraction from 0 to 1, so multiplying by 100 puts it
                    // on the slider's percent scale. At 0.25 with a slider of 30, the check 25 <=
                    // 30 passes and the checkbox is cleared.
                    if (System.Windows.Forms.SystemInformation.PowerStatus.BatteryLifePercent * 100 <= BatteryLevelSlider.Value)
                    {
                        // Raising the flag around the untick lets isBatteryLevelEnabled_Unchecked
                        // send the disabled cutoff to the backend. Clearing it straight after
                        // makes later Unchecked events, such as those from loading, return early.
                        _isBrightnessChanged = true;
                        isBatteryLevelEnabled.IsChecked = false;
                        _isBrightnessChanged = false;
                    }
                });
            }
        }

        public async Task OnLoad()
        {
            // The profile is set before the device loads, because the handlers that act after
            // loading attach it to every write.
            this.GetSetProfile = ApplicationSetting._instance.ActiveProfile;
            await SetAndLoadDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);
        }

        public async Task SetAndLoadDevice(DeviceInfo objDevice)
        {
            try
            {
                this.objDevice = objDevice;
                // LED settings are fetched asynchronously and system-lighting settings
                // synchronously. Both are cached for updateControlsBinding and for later writes.
                advanceLedGetter = await _advancePowerSettingsClient.GetByDeviceHandle(objDevice.Handle);
                systemLightingGetter = _systemLightingClient.GetByDeviceHandle(objDevice.Handle);

                // Control updates go through the dispatcher. When the continuation is already on
                // the UI thread, Invoke runs the delegate inline.
                this.Dispatcher.Invoke(() =>
                {
                    // Clearing _isUICall while values are pushed into the sliders keeps their
                    // ValueChanged handlers from writing those same values back.
                    _isUICall = false;
                    updateControlsBinding();
                    _isUICall = true;
                });
            }
            catch (Exception ex)
            {
                // Any failure while fetching or binding is logged with the device name and not
                // rethrown. This includes a missing key in the idle reverse map.
                RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        private void updateControlsBinding()
        {
            // Each getter is applied only when it is not null, so if one settings object is
            // missing the other half of the panel still loads.
            if (advanceLedGetter != null)
            {
                // Convert.ToBoolean on the numeric states treats 0 as false and any other value as
                // true.
                DisplayCheckBox.IsChecked = Convert.ToBoolean(advanceLedGetter.DisplayState);
                isIdleEnabled.IsChecked = Convert.ToBoolean(advanceLedGetter.IdleState);
                // Worked example: a stored 1800 divides to 30, which maps to slider position 400.
                IdleSlider.Value = IdleSliderValueMapperInvert[Convert.ToInt32(advanceLedGetter.IdleStateValue) / 60];
            }
            if (systemLightingGetter != null)
            {
                // Setting IsChecked in code raises Checked or Unchecked but not Click. Only the
                // guarded Unchecked handler sees this change, and it returns early.
                isBatteryLevelEnabled.IsChecked = systemLightingGetter.TurnOffOnBatteryLevel.State;
                // This raises BatteryLevelSlider_ValueChanged, which sends nothing because
                // _isUICall is false here.
                BatteryLevelSlider.Value = (Convert.ToInt32(systemLightingGetter.TurnOffOnBatteryLevel.Percentage));
            }
        }

        /// <summary>
        /// Sends the display state from the clicked checkbox, 1 when ticked and 0 when not. The
        /// current idle checkbox state and the mapped idle slider value go with it, so the backend
        /// receives the whole LED power record at once.
        /// </summary>
        private void DisplayCheckBox_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BasicLedPowerSettings tmpLedPowerSettings = new BasicLedPowerSettings();
                tmpLedPowerSettings.Device = objDevice;

                // IsChecked.Value throws for an indeterminate checkbox, and the idle lookup throws
                // for an unmapped slider position. Either way control reaches the catch before
                // Set, and nothing is sent.
                if ((sender as CheckBox).IsChecked.Value)
                {
                    tmpLedPowerSettings.IdleState = (uint)(isIdleEnabled.IsChecked.Value ? 1 : 0);
                    tmpLedPowerSettings.IdleStateValue = (uint)IdleSliderValueMapper[IdleSlider.Value];
                    tmpLedPowerSettings.DisplayState = 1;
                    RzLogger.FunctionExecutionTimeLog("RequestToBackend, " + objDevice.Name + ", SystemLighting, CheckBox_Click, IsChecked=True");
                    LedPowerSettings objLedPowerSettings = new LedPowerSettings();
                    objLedPowerSettings.Device = objDevice.ConvertDevice();
                    objLedPowerSettings.IdleState = (uint)(isIdleEnabled.IsChecked.Value ? 1 : 0);
                    objLedPowerSettings.IdleStateValue = (uint)IdleSliderValueMapper[IdleSlider.Value];
                    objLedPowerSettings.DisplayState = 1;
                    objLedPowerSettings.Profile = GetSetProfile;
                    _advancePowerSettingsClient.Set(objLedPowerSettings);
                }
                else
                {
                    tmpLedPowerSettings.IdleState = (uint)(isIdleEnabled.IsChecked.Value ? 1 : 0);
                    tmpLedPowerSettings.IdleStateValue = (uint)IdleSliderValueMapper[IdleSlider.Value];
                    tmpLedPowerSettings.DisplayState = 0;

                    RzLogger.FunctionExecutionTimeLog("RequestToBackend, " + objDevice.Name + ", SystemLighting, CheckBox_Click, IsChecked=False");
                    LedPowerSettings objLedPowerSettings = new LedPowerSettings();
                    objLedPowerSettings.Device = objDevice.ConvertDevice();
                    objLedPowerSettings.IdleState = (uint)(isIdleEnabled.IsChecked.Value ? 1 : 0);
                    objLedPowerSettings.IdleStateValue = (uint)IdleSliderValueMapper[IdleSlider.Value];
                    objLedPowerSettings.DisplayState = 0;
                    objLedPowerSettings.Profile = GetSetProfile;
                    _advancePowerSettingsClient.Set(objLedPowerSettings);
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Sends the LED power record when the idle checkbox is clicked. IdleState comes from the
        /// clicked box, DisplayState from DisplayCheckBox, and IdleStateValue from the mapped idle
        /// slider position.
        /// </summary>
        private void isIdleEnabled_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BasicLedPowerSettings tmpLedPowerSettings = new BasicLedPowerSettings();
                tmpLedPowerSettings.Device = objDevice;

                // Both branches build the same record and differ only in IdleState, 1 when ticked
                // and 0 when not.
                if ((sender as CheckBox).IsChecked.Value)
                {
                    tmpLedPowerSettings.IdleState = 1;
                    tmpLedPowerSettings.IdleStateValue = (uint)IdleSliderValueMapper[IdleSlider.Value];
                    tmpLedPowerSettings.DisplayState = (uint)(DisplayCheckBox.IsChecked.Value ? 1 : 0);

                    RzLogger.FunctionExecutionTimeLog("RequestToBackend, " + objDevice.Name + ", SystemLighting, isIdleEnabled_Click, IsChecked=True");
                    LedPowerSettings objLedPowerSettings = new LedPowerSettings();
                    objLedPowerSettings.Device = objDevice;
                    objLedPowerSettings.IdleState = 1;
                    objLedPowerSettings.IdleStateValue = (uint)IdleSliderValueMapper[IdleSlider.Value];
                    objLedPowerSettings.DisplayState = (uint)(DisplayCheckBox.IsChecked.Value ? 1 : 0);
                    objLedPowerSettings.Profile = GetSetProfile;
                    _advancePowerSettingsClient.Set(objLedPowerSettings);
                }
                else
                {
                    tmpLedPowerSettings.IdleState = 0;
                    tmpLedPowerSettings.IdleStateValue = (uint)IdleSliderValueMapper[IdleSlider.Value];
                    tmpLedPowerSettings.DisplayState = (uint)(DisplayCheckBox.IsChecked.Value ? 1 : 0);

                    RzLogger.FunctionExecutionTimeLog("RequestToBackend, " + objDevice.Name + ", SystemLighting, isIdleEnabled_Click, IsChecked=False");
                    LedPowerSettings objLedPowerSettings = new LedPowerSettings();
                    objLedPowerSettings.Device = objDevice;
                    objLedPowerSettings.IdleState = 0;
                    objLedPowerSettings.IdleStateValue = (uint)IdleSliderValueMapper[IdleSlider.Value];
                    objLedPowerSettings.DisplayState = (uint)(DisplayCheckBox.IsChecked.Value ? 1 : 0);
                    objLedPowerSettings.Profile = GetSetProfile;
                    _advancePowerSettingsClient.Set(objLedPowerSettings);
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Updates the bound idle value and, for user changes, sends the full LED power record with
        /// the new idle timeout.
        /// </summary>
        private void IdleSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Positions between keys are ignored until the slider lands on one of the six mapped
            // positions. Only 0, 100, 200, 300, 400 and 500 reach the mapping and the backend
            // write.
            if (!this.IdleSliderValueMapper.ContainsKey(IdleSlider.Value))
                return;

            // SliderValue is updated even during loading, when no write is sent, so bindings
            // always show the mapped value of the current key.
            this.SliderValue = IdleSliderValueMapper[IdleSlider.Value];
            // A write needs three conditions: no drag in progress, a change that did not come from
            // loading, and an existing client.
            if (!dragStarted && _isUICall && _advancePowerSettingsClient != null)
            {
                try
                {
                    // The Value reassignment after this log runs CalculateAccelerationValue. Only
                    // whole-number key positions get here, so it leaves the value unchanged and
                    // records it as previousValue.
                    RzLogger.FunctionExecutionTimeLog("RequestToBackend, " + objDevice.Name + ", SystemLighting, IdleSlider_ValueChanged");
                    ((Slider)sender).Value = CalculateAccelerationValue(((Slider)sender).Value);

                    LedPowerSettings objLedPowerSettings = new LedPowerSettings();
                    objLedPowerSettings.Device = this.objDevice;
                    objLedPowerSettings.IdleState = (uint)(isIdleEnabled.IsChecked.Value ? 1 : 0);
                    // The record combines the new mapped timeout with both checkbox states; for
                    // example, position 500 sends 60.
                    objLedPowerSettings.IdleStateValue = (uint)IdleSliderValueMapper[IdleSlider.Value];
                    objLedPowerSettings.DisplayState = (uint)(DisplayCheckBox.IsChecked.Value ? 1 : 0);
                    objLedPowerSettings.Profile = GetSetProfile;
                    _advancePowerSettingsClient.Set(objLedPowerSettings);
                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Mouse wheel steps are applied here and the default slider handling is suppressed. A
        /// typical notch delta of 120 divided by 1.2 moves the value by 100, one gap between idle
        /// map keys, and -120 moves it back by 100.
        /// </summary>
        private void IdleSlider_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
            ((Slider)sender).Value += e.Delta / 1.2;
        }

        /// <summary>
        /// Merges the string resource dictionary for the application's current culture into this
        /// control's resources. For a culture string such as fr-FR, the pack URI ends in
        /// StringResources.fr-FR.xaml. An empty culture skips loading, and any failure to build or
        /// load the dictionary is swallowed, leaving the existing resources in place.
        /// </summary>
        private void SetLanguageDictionary()
        {
            try
            {
                var curCultureStr = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture;

                if (!string.IsNullOrEmpty(curCultureStr))
                {
                    var langauge = new Uri(@"pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources." + curCultureStr + ".xaml", UriKind.Absolute);
                    var resourceDict = new ResourceDictionary() { Source = langauge };
                    // A merged dictionary added later wins on key lookups, so these strings
                    // override earlier entries that share their keys.
                    Resources.MergedDictionaries.Add(resourceDict);
                }
            }
            catch (Exception)
            {
            }
        }

        private void HelpBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        // this function is to either value is approximated to lower integer when uses presses left arrow key and upper ineteger when uses presses right aarow key
        private double CalculateAccelerationValue(double value)
        {
            // Rounds in the direction of travel compared with the last returned value. From 40, a
            // move to 40.3 gives Ceiling 41; from 41, a move to 40.7 gives Floor 40. An equal or
            // larger value rounds up.
            double intValue = 0;
            if(previousValue > value) {
                intValue = Math.Floor(value);
            } else {
                intValue = Math.Ceiling(value);
            }
            // The rounded result, not the raw input, becomes the reference for the next call. Both
            // sliders share this one field, so a change on one slider sets the rounding direction
            // for the next change on the other.
            previousValue = intValue;
            return intValue;
        }

        void helpBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering opens the tooltip anchored to the right of the help button, and the target
            // and placement are set again each time.
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
        }

        void helpBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the button closes the tooltip, whichever event opened it.
            HelpBtnTooltip.IsOpen = false;
        }
        void helpBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Mouse-up opens the tooltip the same way as hover, so a click also shows it.
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
        }

        /// <summary>
        /// Writes the battery cutoff on a user click. The current system-lighting record is fetched
        /// again and copied field by field, which keeps plugged-in, on-battery, overall brightness
        /// and link settings as stored. Only TurnOffOnBatteryLevel is replaced, using the slider
        /// percentage and the clicked state.
        /// </summary>
        private void isBatteryLevelEnabled_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Refetching makes the copy include changes stored since the panel loaded. If the
                // fetch returns null, the first field copy throws and the catch logs without
                // sending.
                systemLightingGetter = _systemLightingClient.GetByDeviceHandle(objDevice.Handle);
                if ((sender as CheckBox).IsChecked.Value)
                {

                    RzLogger.FunctionExecutionTimeLog("RequestToBackend, " + objDevice.Name + ", SystemLighting, isIdleEnabled_Click, IsChecked=True");
                    SystemLighting objSystemLighting = new SystemLighting();
                    objSystemLighting.Device = objDevice;

                    objSystemLighting.PluggedInBrightness.IsOn = systemLightingGetter.PluggedInBrightness.IsOn;
                    objSystemLighting.PluggedInBrightness.Brightness = systemLightingGetter.PluggedInBrightness.Brightness;
                    objSystemLighting.PluggedInBrightness.LogoEffect = systemLightingGetter.PluggedInBrightness.LogoEffect;

                    objSystemLighting.OnBatteryBrightness.IsOn = systemLightingGetter.OnBatteryBrightness.IsOn;
                    objSystemLighting.OnBatteryBrightness.Brightness = systemLightingGetter.OnBatteryBrightness.Brightness;
                    objSystemLighting.OnBatteryBrightness.LogoEffect = systemLightingGetter.OnBatteryBrightness.LogoEffect;

                    objSystemLighting.IsOn = systemLightingGetter.IsOn;
                    objSystemLighting.Brightness = systemLightingGetter.Brightness;
                    objSystemLighting.LogoEffect = systemLightingGetter.LogoEffect;

                    objSystemLighting.IsLinked = systemLightingGetter.IsLinked;

                    // The cast to uint drops any fractional part, so 30.7 would send 30. The
                    // slider normally holds whole numbers after CalculateAccelerationValue.
                    objSystemLighting.TurnOffOnBatteryLevel.Percentage = (uint)BatteryLevelSlider.Value;
                    objSystemLighting.TurnOffOnBatteryLevel.State = true;

                    objSystemLighting.Profile = GetSetProfile;

                    _systemLightingClient.Set(objSystemLighting);
                }
                else
                {
                    RzLogger.FunctionExecutionTimeLog("RequestToBackend, " + objDevice.Name + ", SystemLighting, isIdleEnabled_Click, IsChecked=False");
                    SystemLighting objSystemLighting = new SystemLighting();
                    objSystemLighting.Device = objDevice;

                    objSystemLighting.PluggedInBrightness.IsOn = systemLightingGetter.PluggedInBrightness.IsOn;
                    objSystemLighting.PluggedInBrightness.Brightness = systemLightingGetter.PluggedInBrightness.Brightness;
                    objSystemLighting.PluggedInBrightness.LogoEffect = systemLightingGetter.PluggedInBrightness.LogoEffect;

                    objSystemLighting.OnBatteryBrightness.IsOn = systemLightingGetter.OnBatteryBrightness.IsOn;
                    objSystemLighting.OnBatteryBrightness.Brightness = systemLightingGetter.OnBatteryBrightness.Brightness;
                    objSystemLighting.OnBatteryBrightness.LogoEffect = systemLightingGetter.OnBatteryBrightness.LogoEffect;

                    objSystemLighting.IsOn = systemLightingGetter.IsOn;
                    objSystemLighting.Brightness = systemLightingGetter.Brightness;
                    objSystemLighting.LogoEffect = systemLightingGetter.LogoEffect;

                    objSystemLighting.IsLinked = systemLightingGetter.IsLinked;

                    // The percentage is still sent while disabling, so the stored threshold keeps
                    // the slider's value.
                    objSystemLighting.TurnOffOnBatteryLevel.Percentage = (uint)BatteryLevelSlider.Value;
                    objSystemLighting.TurnOffOnBatteryLevel.State = false;

                    objSystemLighting.Profile = GetSetProfile;

                    _systemLightingClient.Set(objSystemLighting);
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Unchecked fires for user clicks, for loading and for the brightness-event path alike.
        /// The early return below limits the write to the brightness-event path, where no Click
        /// arrives.
        /// </summary>
        private void isBatteryLevelEnabled_Unchecked(object sender, RoutedEventArgs e)
        {
            // in some cases when brightness is set to 0 from synapse , checkbox is getting unchecked
            if (!_isBrightnessChanged)
            {
                return;
            }
            try
            {
                // Follows the same fetch, copy and replace pattern as the click handler, and
                // always sends the cutoff as disabled with the current slider percentage.
                systemLightingGetter = _systemLightingClient.GetByDeviceHandle(objDevice.Handle);
                RzLogger.FunctionExecutionTimeLog("RequestToBackend, " + objDevice.Name + ", SystemLighting, isIdleEnabled_Click, IsChecked=False");
                SystemLighting objSystemLighting = new SystemLighting();
                objSystemLighting.Device = objDevice;

                objSystemLighting.PluggedInBrightness.IsOn = systemLightingGetter.PluggedInBrightness.IsOn;
                objSystemLighting.PluggedInBrightness.Brightness = systemLightingGetter.PluggedInBrightness.Brightness;
                objSystemLighting.PluggedInBrightness.LogoEffect = systemLightingGetter.PluggedInBrightness.LogoEffect;

                objSystemLighting.OnBatteryBrightness.IsOn = systemLightingGetter.OnBatteryBrightness.IsOn;
                objSystemLighting.OnBatteryBrightness.Brightness = systemLightingGetter.OnBatteryBrightness.Brightness;
                objSystemLighting.OnBatteryBrightness.LogoEffect = systemLightingGetter.OnBatteryBrightness.LogoEffect;

                objSystemLighting.IsOn = systemLightingGetter.IsOn;
                objSystemLighting.Brightness = systemLightingGetter.Brightness;
                objSystemLighting.LogoEffect = systemLightingGetter.LogoEffect;

                objSystemLighting.IsLinked = systemLightingGetter.IsLinked;

                objSystemLighting.TurnOffOnBatteryLevel.Percentage = (uint)BatteryLevelSlider.Value;
                objSystemLighting.TurnOffOnBatteryLevel.State = false;

                objSystemLighting.Profile = GetSetProfile;

                _systemLightingClient.Set(objSystemLighting);
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Writes the cutoff percentage whenever the battery slider changes outside loading. Unlike
        /// the idle slider there is no drag or key check, and the enabled flag comes from the
        /// checkbox.
        /// </summary>
        private void BatteryLevelSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (_isUICall && _systemLightingClient != null)
            {
                try
                {
                    // The Value reassignment after this log rounds the slider to a whole percent
                    // in the direction of travel. When rounding changes the value, this handler is
                    // raised again for the rounded value.
                    RzLogger.FunctionExecutionTimeLog("RequestToBackend, " + objDevice.Name + ", SystemLighting, BatterySlider_ValueChanged");
                    ((Slider)sender).Value = CalculateAccelerationValue(((Slider)sender).Value);

                    systemLightingGetter = _systemLightingClient.GetByDeviceHandle(objDevice.Handle);
                    SystemLighting objSystemLighting = new SystemLighting();
                    objSystemLighting.Device = objDevice;
                    objSystemLighting.PluggedInBrightness.IsOn = systemLightingGetter.PluggedInBrightness.IsOn;
                    objSystemLighting.PluggedInBrightness.Brightness = systemLightingGetter.PluggedInBrightness.Brightness;
                    objSystemLighting.PluggedInBrightness.LogoEffect = systemLightingGetter.PluggedInBrightness.LogoEffect;

                    objSystemLighting.OnBatteryBrightness.IsOn = systemLightingGetter.OnBatteryBrightness.IsOn;
                    objSystemLighting.OnBatteryBrightness.Brightness = systemLightingGetter.OnBatteryBrightness.Brightness;
                    objSystemLighting.OnBatteryBrightness.LogoEffect = systemLightingGetter.OnBatteryBrightness.LogoEffect;

                    objSystemLighting.IsOn = systemLightingGetter.IsOn;
                    objSystemLighting.Brightness = systemLightingGetter.Brightness;
                    objSystemLighting.LogoEffect = systemLightingGetter.LogoEffect;

                    objSystemLighting.IsLinked = systemLightingGetter.IsLinked;

                    objSystemLighting.TurnOffOnBatteryLevel.Percentage = (uint)BatteryLevelSlider.Value;
                    // IsChecked.Value throws for an indeterminate checkbox; the catch then logs
                    // and nothing is sent.
                    objSystemLighting.TurnOffOnBatteryLevel.State = isBatteryLevelEnabled.IsChecked.Value;

                    objSystemLighting.Profile = GetSetProfile;

                    _systemLightingClient.Set(objSystemLighting);
                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
                }
            }
        }

        private void BatteryLevelSlider_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
        }

        /// <summary>
        /// Mapped idle value exposed to bindings. Every set raises PropertyChanged, even when the
        /// value is unchanged.
        /// </summary>
        public double SliderValue
        {
            get { return _sliderValue; }
            set
            {
                _sliderValue = value;
                OnPropertyChanged("SliderValue");
            }
        }
        double _sliderValue;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Notifies bindings of a property change; with no subscribers, nothing is raised.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


    }


    /// <summary>
    /// Multi-binding converter that ANDs the first two bound values when both are bool; any further
    /// values are ignored.
    /// </summary>
    public class AndMultiValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            // With fewer than two values, or when either of the first two is not a bool, the array
            // itself is returned unchanged instead of a bool.
            if (values.Length < 2)
            {
                return values;
            }
            if (values[0] is bool && values[1] is bool)
            {
                return (bool)values[0] && (bool)values[1];
            }

            return values;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            CultureInfo culture)
        {
            // Only one-way use is supported, so a two-way binding through this converter throws
            // when it writes back.
            throw new NotSupportedException();
        }
    }
}
