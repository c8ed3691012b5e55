/*
 * Shows and edits per-device LED power settings: whether lighting turns off when the display goes
 * off, and after how many idle minutes. OnLoad takes the active profile and calls
 * SetAndLoadDevice, which fetches the device's stored settings through LedPowerSettingsClient and
 * copies them into the LightingModel data context, the checkboxes and the slider. Checkbox clicks
 * and slider moves each send a full LedPowerSettings record, tagged with GetSetProfile, back
 * through the same client. MonitorOnChanged and dispatcherTimer_Tick switch the device's LEDs
 * through LedPowerStateClient and share isLightingOff, which records the last state either of them
 * sent. AndMultiValueConverter combines two booleans for bindings.
 */
namespace Ixtelin.Welbevia.Lighting
{
    using System;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Contract.Common;
    using Contract.LedPowerSettingsLib;
    using Contract.LedPowerStateLib;
    using Contract.Basic.LedPowerSettings;
    using Microsoft.WindowsAPICodePack.ApplicationServices;
    using Ixtelin.Welbevia.Common;
    using Ixtelin.Welbevia.Logging;
    using Ixtelin.Welbevia.Model;

    /// <summary>
    /// Interaction logic for lighting.xaml
    /// </summary>
    public partial class LightingControl : System.Windows.Controls.UserControl
    {
        #region Public Property

        /// <summary>
        /// To get and set the profile of lighting
        /// </summary>
        public Profile GetSetProfile { get; set; }

        #endregion

        #region Private Members

        /// <summary>
        /// Last rounded slider value; CalculateAccelerationValue compares the incoming value
        /// against it to choose the rounding direction, then overwrites it.
        /// </summary>
        private double previousValue;
        /// <summary>
        /// True except while SetAndLoadDevice writes the slider itself; IdleSlider_ValueChanged
        /// sends settings only when it is true, so loading does not echo the loaded values back to
        /// the service.
        /// </summary>
        private bool _isUICall = true;
        private DispatcherTimer dispatcherTimer;
        /// <summary>
        /// Set true after a State 0 request and false after a State 1 request, so the idle timer
        /// sends each change only once per transition.
        /// </summary>
        private bool isLightingOff;
        /// <summary>
        /// Device whose settings are shown; it stays null until SetAndLoadDevice runs, and while it
        /// is null the monitor and timer handlers return early.
        /// </summary>
        private DeviceInfo objDevice = null;
        LedPowerSettingsClient _advancePowerSettingsClient;
        /// <summary>
        /// Becomes true on the first non-null data context and is not reset anywhere here; the idle
        /// timer does nothing until it is set.
        /// </summary>
        bool dataContextSet;
        /// <summary>
        /// Settings last fetched for objDevice; DataContextChanged and updateControlsBinding copy
        /// from it once it is non-null.
        /// </summary>
        LedPowerSettings advanceLedGetter;
        /// <summary>
        /// True between slider DragStarted and DragCompleted; while it is true
        /// IdleSlider_ValueChanged sends nothing, so only the final value is sent on completion.
        /// </summary>
        bool dragStarted;
        LedPowerStateClient _ledPowerStateClient;

        #endregion 

        #region Constructor


        /// <summary>
        /// Initializes the lighting control
        /// </summary>
        public LightingControl()
        {
            InitializeComponent();
            dataContextSet = false;
            _advancePowerSettingsClient = new LedPowerSettingsClient();
            _ledPowerStateClient = new LedPowerStateClient();
            // A data context that arrives after SetAndLoadDevice has already run gets the cached
            // settings through this handler.
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(LightingControl_DataContextChanged);
            this.Unloaded += LightingControl_Unloaded;
        }

        private void LightingControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private async void LightingControl_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Loading reaches the model only if the data context is already set; otherwise
        /// SetAndLoadDevice still caches the settings, and DataContextChanged applies them later.
        /// </summary>
        public async Task OnLoad()
        {
            GetSetProfile = ApplicationSetting._instance.ActiveProfile;
            await SetAndLoadDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);
        }
        private void LightingControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                dataContextSet = true;
            }

            if (this.DataContext == null)
                return;

            // Runs only once SetAndLoadDevice has cached settings; previousValue is synced below
            // so the next slider rounding starts from the loaded value.
            if (advanceLedGetter != null && this.DataContext != null)
            {
                (this.DataContext as LightingModel).IsSwitchOffLightingWhenDisplayOff = Convert.ToBoolean(advanceLedGetter.DisplayState);
                (this.DataContext as LightingModel).IsSwitchOffLightWhenIdle = Convert.ToBoolean(advanceLedGetter.IdleState);
                (this.DataContext as LightingModel).SwitchOffMin = Convert.ToInt32(advanceLedGetter.IdleStateValue) / 60;
                // The stored idle value is in seconds; SwitchOffMin and the slider get it divided
                // by 60, as in SetAndLoadDevice.
                IdleSlider.Value = Convert.ToInt32(advanceLedGetter.IdleStateValue) / 60;
                previousValue = IdleSlider.Value;
            }
        }

        /// <summary>
        /// When the monitor comes on, requests State 1 for the device (unless in basic mode) and
        /// clears isLightingOff; when it goes off, requests State 0 only if the display checkbox is
        /// checked and basic mode is off.
        /// </summary>
        private void MonitorOnChanged(object sender, EventArgs e)
        {
            try
            {
                if (objDevice == null)
                    return;

                // PowerManager.IsMonitorOn is read when the event fires, so the handler acts on
                // the current monitor state.
                if (PowerManager.IsMonitorOn)
                {
                    RzLogger.FunctionExecutionTimeLog($"RequestToBackend, {objDevice.Name}, Lighting, MonitorOnChanged, IsMonitorOn=True");
                    RzLogger.WriteLogs($"RequestToBackend, {objDevice.Name}, Lighting, MonitorOnChanged, IsMonitorOn=True");
                    if (!ApplicationSetting.GetApplicationSettingInstance().IsBasicMode)
                    {
                        var m_state = new LedPowerState();
                        m_state.Device = UtilityFunctions.ConvertDevice(objDevice);
                        m_state.State = 1;
                        _ledPowerStateClient.Set(m_state);
                    }
                    // Cleared even in basic mode, where no request is sent.
                    isLightingOff = false;
                }
                else if(DisplayCheckBox.IsChecked.Value && !ApplicationSetting.GetApplicationSettingInstance().IsBasicMode)
                {
                    RzLogger.FunctionExecutionTimeLog($"RequestToBackend, {objDevice.Name}, Lighting, MonitorOnChanged, IsMonitorOn=False");
                    RzLogger.WriteLogs($"RequestToBackend, {objDevice.Name}, Lighting, MonitorOnChanged, IsMonitorOn=False");
                    var m_state = new LedPowerState();
                    m_state.Device = UtilityFunctions.ConvertDevice(objDevice);
                    m_state.State = 0; 
                    _ledPowerStateClient.Set(m_state);

                    isLightingOff = true;
                }
            }
            catch (Exception Ex)
            {
                // Failures from the state client are logged and not rethrown.
                RzLogger.WriteLogs($"Device Name: {objDevice.Name}{Environment.NewLine}Exception: {Environment.NewLine}{Ex.ToString()}");
            }
        }

        /// <summary>
        /// Polls idle time: GetLastInputInfo gives the tick count of the last input, and its
        /// difference from Environment.TickCount is the idle time in milliseconds. With idle
        /// switch-off enabled, it sends State 0 once idle seconds exceed SwitchOffMin * 60 and
        /// State 1 once they fall back below. Example: SwitchOffMin 5 gives a 300-second threshold,
        /// and 301000 ms idle gives 301 &gt; 300, so the LEDs are switched off.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                tagLASTINPUTINFO _lii = new tagLASTINPUTINFO();
                // GetLastInputInfo needs cbSize to hold the structure size before the call.
                _lii.cbSize = (uint)Marshal.SizeOf(_lii);
                _lii.dwTime = 0;
                if (this.DataContext == null || objDevice == null)
                    return;

                if (GetLastInputInfo(ref _lii))
                {
                    if(dataContextSet)
                    {
                        // Both operands are int tick counts; the difference becomes decimal, so
                        // the division by 1000 below keeps fractions.
                        decimal idleTime = Environment.TickCount - _lii.dwTime;
                        if ((this.DataContext as LightingModel).IsSwitchOffLightWhenIdle)
                        {
                            // Idle time exactly equal to the threshold matches neither branch, so
                            // no request is sent on that tick.
                            if ((idleTime / 1000) > ((this.DataContext as LightingModel).SwitchOffMin * 60) && !isLightingOff)
                            {
                                RzLogger.WriteLogs($"RequestToBackend, {objDevice.Name}, Lighting, dispatcherTimer_Tick, isLightingOff=False");
                                RzLogger.FunctionExecutionTimeLog($"RequestToBackend, {objDevice.Name}, Lighting, dispatcherTimer_Tick, isLightingOff=False");
                                var m_state = new LedPowerState();
                                m_state.Device = UtilityFunctions.ConvertDevice(objDevice);
                                m_state.State = 0;
                                _ledPowerStateClient.Set(m_state);
                                isLightingOff = true;
                            }
                            else if ((idleTime / 1000) < ((this.DataContext as LightingModel).SwitchOffMin * 60) && isLightingOff)
                            {
                                RzLogger.WriteLogs($"RequestToBackend, {objDevice.Name}, Lighting, dispatcherTimer_Tick, isLightingOff=True");
                                RzLogger.FunctionExecutionTimeLog($"RequestToBackend, {objDevice.Name}, Lighting, dispatcherTimer_Tick, isLightingOff=True");
                                var m_state = new LedPowerState();
                                m_state.Device = UtilityFunctions.ConvertDevice(objDevice);
                                m_state.State = 1; 
                                _ledPowerStateClient.Set(m_state);
                                isLightingOff = false;
                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                RzLogger.WriteLogs($"Device Name: {objDevice.Name}{Environment.NewLine}Exception: {Environment.NewLine}{Ex.ToString()}");
            }
        }

        #endregion

        #region Get Services

        /// <summary>
        /// Stores the device, awaits its stored power settings, then updates the model and controls
        /// on the dispatcher. The slider is first given the raw seconds, then updateControlsBinding
        /// overwrites it with minutes, so a stored 300 ends as 5. If the fetch throws, the
        /// exception is logged and advanceLedGetter keeps its previous value.
        /// </summary>
        public async Task SetAndLoadDevice(DeviceInfo objDevice)
        {
            try
            {
                this.objDevice = objDevice;
                var DevicePowerSettings = await _advancePowerSettingsClient.GetByDeviceHandle(objDevice.Handle);
                advanceLedGetter = DevicePowerSettings;
                // Dispatcher.Invoke runs the model and control writes on the control's own thread
                // and blocks until they finish.
                this.Dispatcher.Invoke(new Action(() =>
                {  
                    if (this.DataContext == null)
                        return;

                    (this.DataContext as LightingModel).IsSwitchOffLightingWhenDisplayOff = Convert.ToBoolean(advanceLedGetter.DisplayState);
                    (this.DataContext as LightingModel).IsSwitchOffLightWhenIdle = Convert.ToBoolean(advanceLedGetter.IdleState);
                    (this.DataContext as LightingModel).SwitchOffMin = Convert.ToInt32(advanceLedGetter.IdleStateValue) / 60;

                    // While the slider is set, _isUICall is false so IdleSlider_ValueChanged does
                    // not send the loaded value back; it is restored right after.
                    _isUICall = false;
                    IdleSlider.Value = Convert.ToInt32(advanceLedGetter.IdleStateValue);
                    updateControlsBinding();
                    _isUICall = true;

                }));

            }
            catch (Exception Ex)
            {
                RzLogger.WriteLogs($"Device Name: {objDevice.Name}{Environment.NewLine}Exception: {Environment.NewLine}{Ex.ToString()}");
            }
        }

        /// <summary>
        /// Copies the cached settings into both checkboxes and the slider, converting stored
        /// seconds to minutes; does nothing before settings have been fetched.
        /// </summary>
        private void updateControlsBinding()
        {
            if (advanceLedGetter != null)
            {
                DisplayCheckBox.IsChecked = Convert.ToBoolean(advanceLedGetter.DisplayState);
                isIdleEnabled.IsChecked = Convert.ToBoolean(advanceLedGetter.IdleState);
                IdleSlider.Value = Convert.ToInt32(advanceLedGetter.IdleStateValue) / 60;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Sends the current state of both checkboxes and the slider as one LedPowerSettings
        /// record; the checked and unchecked branches set the same fields and differ only in the
        /// log text.
        /// </summary>
        private void DisplayCheckBox_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var rgbSettings = new BasicLedPowerSettings();
                rgbSettings.Device = objDevice;
                if ((sender as CheckBox).IsChecked.Value)
                {
                    rgbSettings.IdleState = (uint)(isIdleEnabled.IsChecked.Value ? 1 : 0);
                    rgbSettings.IdleStateValue = (uint)IdleSlider.Value;
                    rgbSettings.DisplayState = (uint)(DisplayCheckBox.IsChecked.Value ? 1 : 0);
                    RzLogger.FunctionExecutionTimeLog($"RequestToBackend, {objDevice.Name}, Lighting, CheckBox_Click, IsChecked=True");
                    var advancedLed = new LedPowerSettings();
                    advancedLed.Device = UtilityFunctions.ConvertDevice(objDevice);
                    advancedLed.IdleState = (uint)(isIdleEnabled.IsChecked.Value ? 1 : 0);
                    advancedLed.IdleStateValue = (uint)IdleSlider.Value;
                    if (DisplayCheckBox.IsChecked.Value)
                        advancedLed.DisplayState = 1;
                    else
                        advancedLed.DisplayState = 0;
                    // Every settings write carries GetSetProfile, which OnLoad sets from the
                    // active profile.
                    advancedLed.Profile = GetSetProfile;
                    _advancePowerSettingsClient.Set(advancedLed);
                }
                else
                {
                    rgbSettings.IdleState = (uint)(isIdleEnabled.IsChecked.Value ? 1 : 0);
                    rgbSettings.IdleStateValue = (uint)IdleSlider.Value;
                    rgbSettings.DisplayState = (uint)(DisplayCheckBox.IsChecked.Value ? 1 : 0);
                    RzLogger.FunctionExecutionTimeLog($"RequestToBackend, {objDevice.Name}, Lighting, CheckBox_Click, IsChecked=False");
                    var advancedLed = new LedPowerSettings();
                    advancedLed.Device = UtilityFunctions.ConvertDevice(objDevice);
                    advancedLed.IdleState = (uint)(isIdleEnabled.IsChecked.Value ? 1 : 0);
                    advancedLed.IdleStateValue = (uint)IdleSlider.Value;
                    if (DisplayCheckBox.IsChecked.Value)
                        advancedLed.DisplayState = 1;
                    else
                        advancedLed.DisplayState = 0;
                    advancedLed.Profile = GetSetProfile;
                    _advancePowerSettingsClient.Set(advancedLed);
                }
            }
            catch (Exception Ex)
            {
                RzLogger.WriteLogs($"Device Name: {((Contract.Common.Device)objDevice)?.Name}{Environment.NewLine}Exception: {Environment.NewLine}{Ex.ToString()}");
            }
        }

        /// <summary>
        /// Builds the same full record as DisplayCheckBox_Click, except that IdleState is fixed by
        /// the branch taken instead of being read back from the checkbox.
        /// </summary>
        private void isIdleEnabled_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var rgbSettings = new BasicLedPowerSettings();
                rgbSettings.Device = objDevice;

                if ((sender as CheckBox).IsChecked.Value)
                {
                    rgbSettings.IdleState = 1;
                    rgbSettings.IdleStateValue = (uint)IdleSlider.Value;
                    rgbSettings.DisplayState = (uint)(DisplayCheckBox.IsChecked.Value ? 1 : 0);
                    RzLogger.FunctionExecutionTimeLog($"RequestToBackend, {objDevice.Name}, Lighting, isIdleEnabled_Click, IsChecked=True");
                    var advancedLed = new LedPowerSettings();
                    advancedLed.Device = objDevice;
                    advancedLed.IdleState = 1;
                    advancedLed.IdleStateValue = (uint)IdleSlider.Value;
                    if (DisplayCheckBox.IsChecked.Value)
                        advancedLed.DisplayState = 1;
                    else
                        advancedLed.DisplayState = 0;
                    advancedLed.Profile = GetSetProfile;
                    _advancePowerSettingsClient.Set(advancedLed);
                }
                else
                {
                    rgbSettings.IdleState = 0;
                    rgbSettings.IdleStateValue = (uint)IdleSlider.Value;
                    rgbSettings.DisplayState = (uint)(DisplayCheckBox.IsChecked.Value ? 1 : 0);
                    RzLogger.FunctionExecutionTimeLog($"RequestToBackend, {objDevice.Name}, Lighting, isIdleEnabled_Click, IsChecked=False");
                    var advancedLed = new LedPowerSettings();
                    advancedLed.Device = objDevice;
                    advancedLed.IdleState = 0;
                    advancedLed.IdleStateValue = (uint)IdleSlider.Value;
                    if (DisplayCheckBox.IsChecked.Value)
                        advancedLed.DisplayState = 1;
                    else
                        advancedLed.DisplayState = 0;
                    advancedLed.Profile = GetSetProfile;
                    _advancePowerSettingsClient.Set(advancedLed);
                }
            }
            catch (Exception Ex)
            {
                RzLogger.WriteLogs($"Device Name: {((Contract.Common.Device)objDevice)?.Name}{Environment.NewLine}Exception: {Environment.NewLine}{Ex.ToString()}");
            }
        }

        /// <summary>
        /// Snaps the final drag position to a whole number and sends it with IdleState 1, whatever
        /// the idle checkbox shows. Assigning the snapped value raises ValueChanged while
        /// dragStarted is still true, so that handler skips it and only this request is sent;
        /// dragStarted is cleared after the send.
        /// </summary>
        private void IdleSlider_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            try
            {
                (sender as Slider).Value = CalculateAccelerationValue((sender as Slider).Value);
                RzLogger.FunctionExecutionTimeLog($"RequestToBackend, {objDevice.Name}, Lighting, IdleSlider_DragCompleted");
                var settings = new LedPowerSettings();
                settings.Device = objDevice;
                settings.IdleState = 1;
                settings.IdleStateValue = (uint)IdleSlider.Value;
                if (DisplayCheckBox.IsChecked.Value)
                    settings.DisplayState = 1;
                else
                    settings.DisplayState = 0;
                settings.Profile = GetSetProfile;
                _advancePowerSettingsClient.Set(settings);
                dragStarted = false;
            }
            catch (Exception Ex)
            {
                RzLogger.WriteLogs($"Device Name: {((Contract.Common.Device)objDevice)?.Name}{Environment.NewLine}Exception: {Environment.NewLine}{Ex.ToString()}");
            }
        }

        private void Slider_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            dragStarted = true;
        }

        /// <summary>
        /// Handles slider changes made without dragging, and skips changes made during a drag or by
        /// SetAndLoadDevice. The value is rounded by CalculateAccelerationValue and, when the check
        /// below passes, written back to the slider and sent with the current checkbox states.
        /// </summary>
        private void IdleSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (dragStarted == false && _isUICall && _advancePowerSettingsClient != null)
            {
                try
                {
                    double roundedValue = CalculateAccelerationValue((sender as Slider).Value);
                    if ((this.DataContext as LightingModel).SwitchOffMin != (roundedValue * 60))
                    {
                        RzLogger.FunctionExecutionTimeLog($"RequestToBackend, {objDevice.Name}, Lighting, IdleSlider_ValueChanged");
                        (sender as Slider).Value = roundedValue;
                        var settings = new LedPowerSettings();
                        settings.Device = objDevice;
                        settings.IdleState = (uint)(isIdleEnabled.IsChecked.Value ? 1 : 0);
                        settings.IdleStateValue = (uint)IdleSlider.Value;
                        settings.DisplayState = (uint)(DisplayCheckBox.IsChecked.Value ? 1 : 0);
                        settings.Profile = GetSetProfile;
                        _advancePowerSettingsClient.Set(settings);
                    }
                }

                catch (Exception Ex)
                {
                    RzLogger.WriteLogs($"Device Name: {((Contract.Common.Device)objDevice)?.Name}{Environment.NewLine}Exception: {Environment.NewLine}{Ex.ToString()}");
                }
            }
        }

        private void IdleSlider_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
        }

        /// <summary>
        /// Merges the string resource dictionary for the current culture into this control's
        /// resources; for culture en-US the source is StringResources.en-US.xaml in the common
        /// resources assembly. With no culture nothing is merged, and a dictionary that fails to
        /// load is ignored, leaving the existing strings in place.
        /// </summary>
        private void SetLanguageDictionary()
        {
            try
            {
                string currentCulture = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture;
                if (!string.IsNullOrEmpty(currentCulture))
                {
                    string languageResource = $"pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources.{ currentCulture}.xaml";

                    ResourceDictionary resourceDict = new ResourceDictionary();
                    resourceDict.Source = new Uri(languageResource, UriKind.Absolute);

                    this.Resources.MergedDictionaries.Add(resourceDict);
                }
            }
            catch (Exception)
            {
            }
        }
        private void HelpBtn_Click(object sender, RoutedEventArgs e)
        {
          
        }

        #endregion

        #region Additional Methods

        /// <summary>
        /// Rounds in the direction of movement: down if the value fell below previousValue, up
        /// otherwise, then stores the result. Example: previousValue 5 with value 4.3 gives 4, and
        /// previousValue 4 with value 4.3 gives 5. A whole number passes through unchanged, since
        /// Floor and Ceiling both return it.
        /// </summary>
        private double CalculateAccelerationValue(double value)
        {
            double val = 0;
            if (previousValue > value)
            {
                val = Math.Floor(value);
            }
            else
            {
                val = Math.Ceiling(value);
            }
            previousValue = val;
            return val;
        }

        #endregion

        /// <summary>
        /// Entering or clicking the help button opens its tooltip to the right of the button, and
        /// leaving the button closes it.
        /// </summary>
        private void helpBtn_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
        }

        private void helpBtn_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            HelpBtnTooltip.IsOpen = false;
        }
        private void helpBtn_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
        }

        /// <summary>
        /// Matches the Win32 LASTINPUTINFO layout: cbSize is the structure size in bytes, and
        /// dwTime receives the tick count of the last input event.
        /// </summary>
        public struct tagLASTINPUTINFO
        {
            public uint cbSize;
            public int dwTime;
        }

        /// <summary>
        /// Returns false on failure, and the timer then skips that tick.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool GetLastInputInfo(
            ref tagLASTINPUTINFO plii);
    }

    /// <summary>
    /// Returns the logical AND of the first two bound values when both are bool. With fewer than
    /// two values, or with non-bool values, it returns the input array unchanged, and any values
    /// past the second are ignored.
    /// </summary>
    public class AndMultiValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length < 2)
            {
                return values;
            }
            if ((values[0] is bool) && (values[1] is bool))
            {
                return ((bool)values[0]) && ((bool)values[1]);
            }
            else
            {
                return values;
            }
        }

        /// <summary>
        /// Only one-way binding is supported, so converting back throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
