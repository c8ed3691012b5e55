/*
 * Drives a WPF panel that switches a device's lighting off when the display turns off or the user
 * stays idle, and sends the chosen settings to backend clients. On load, OnLoad takes the active
 * profile and SetAndLoadDevice fetches the device's saved settings. Those settings are copied into
 * the LightingModel data context and the check boxes, with IdleStateValue held in seconds and
 * shown in minutes. Check box clicks and slider changes build a settings object and send it
 * through the basic or advanced client, chosen by IsBasicMode on each call. MonitorOnChanged and
 * dispatcherTimer_Tick watch display power and input idle time and send on/off power states in
 * advanced mode, with isLightingOff stopping repeated requests. The file also holds a two-input
 * boolean AND converter for bindings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using Contract.Common;
using Contract.Basic.LedPowerSettings;
using Contract.LedPowerSettingsLib;
using Contract.LedPowerStateLib;

using Microsoft.WindowsAPICodePack.ApplicationServices;
using System.Windows.Threading;

namespace Ixtelin.Welbevia.NatalieSwitchOffLighting
{
    /// <summary>
    /// Interaction logic for NatalieSwitchOffLightingCtrl.xaml
    /// </summary>
    public partial class NatalieSwitchOffLightingCtrl : UserControl
    {
        /// <summary>
        /// Last value returned by CalculateAccelerationValue; the next rounding goes down if the
        /// slider moved below it and up otherwise. It starts at 0.
        /// </summary>
        private double previousValue;

        DispatcherTimer dispatcherTimer;
        /// <summary>
        /// True once lighting has been switched off by this control, so the idle tick sends each
        /// off or on request once per change instead of on every tick; MonitorOnChanged updates it
        /// too.
        /// </summary>
        private bool isLightingOff;

        /// <summary>
        /// Device whose settings this control reads and writes; set by SetAndLoadDevice and used by
        /// every handler that talks to the backend.
        /// </summary>
        private DeviceInfo objDevice;

        /// <summary>
        /// Basic-mode settings client; the advanced client below also carries a profile with each
        /// write.
        /// </summary>
        private BasicLedPowerSettingsClient _basicLedClient;
        LedPowerSettingsClient _advancePowerSettingsClient;
        private BasicLedControllerClient _basicLed;

        /// <summary>
        /// Set once a non-null data context arrives; dispatcherTimer_Tick does nothing until then.
        /// </summary>
        private bool dataContextSet;
        /// <summary>
        /// Settings fetched in basic mode; only the data-context handler copies them into the
        /// model.
        /// </summary>
        private BasicLedPowerSettings ledGetter;
        /// <summary>
        /// Settings fetched in advanced mode; copied into the model and check boxes by
        /// SetAndLoadDevice and the data-context handler.
        /// </summary>
        private LedPowerSettings advanceLedGetter;

        /// <summary>
        /// Cleared while SetAndLoadDevice writes loaded values into the model, so
        /// IdleSlider_ValueChanged does not send those values straight back to the backend.
        /// </summary>
        private bool _isUICall = true;
        /// <summary>
        /// True between slider DragStarted and DragCompleted; IdleSlider_ValueChanged skips sending
        /// while it is set, so a drag sends one request at its end.
        /// </summary>
        private bool dragStarted;
        /// <summary>
        /// Sends immediate power states: 1 when the display comes back or input resumes, 0 when it
        /// goes off or the idle limit passes. Used only in advanced mode.
        /// </summary>
        private LedPowerStateClient _ledPowerStateClient;

        /// <summary>
        /// Layout matches the Win32 LASTINPUTINFO structure that GetLastInputInfo fills: a size
        /// field, then the tick count of the last input.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct tagLASTINPUTINFO
        {
            public uint cbSize;      // Size of this structure (8 bytes)
            public int dwTime;       // Tick count of when the last input event was received.
        }

        /// <summary>
        /// Win32 call that writes the tick count of the last keyboard or mouse input into dwTime;
        /// cbSize must be set before the call.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool GetLastInputInfo(ref tagLASTINPUTINFO plii);

        /// <summary>
        /// Profile attached to every advanced-mode settings write; filled from the active profile
        /// in OnLoad.
        /// </summary>
        public Profile GetSetProfile { get; set; }

        /// <summary>
        /// Merges the culture string resources after InitializeComponent, creates one client per
        /// backend, then hooks the data-context and load events; the device is not known until
        /// Loaded.
        /// </summary>
        public NatalieSwitchOffLightingCtrl()
        {
            InitializeComponent();
            this.SetLanguageDictionary();

            this.dataContextSet = false;
            this._basicLedClient = new BasicLedPowerSettingsClient();
            this._basicLed = new BasicLedControllerClient();
            this._advancePowerSettingsClient = new LedPowerSettingsClient();
            this._ledPowerStateClient = new LedPowerStateClient();
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(LightingControl_DataContextChanged);
            this.Loaded += LightingControl_Loaded;
            this.Unloaded += LightingControl_Unloaded;
        }

        private void LightingControl_Unloaded(object sender, RoutedEventArgs e)
        {
            //Do nothing
        }

        /// <summary>
        /// async void so the Loaded event can await the backend fetch; SetAndLoadDevice logs its
        /// own exceptions.
        /// </summary>
        private async void LightingControl_Loaded(object sender, RoutedEventArgs e)
        {
            await this.OnLoad();
        }

        public async Task OnLoad()
        {
            // Read before the device load so settings writes made after loading carry the active
            // profile.
            GetSetProfile = ApplicationSetting._instance.ActiveProfile;
            await SetAndLoadDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);
        }

        /// <summary>
        /// Copies the saved settings into the LightingModel whenever a data context arrives. Here
        /// IdleStateValue is divided by 60, as SetAndLoadDevice does.
        /// </summary>
        void LightingControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Nothing in this handler resets the flag, so a later null data context leaves it
            // true.
            if (e.NewValue != null)
            {
                this.dataContextSet = true;
            }
            // Nothing to copy into without a context; the casts below assume the context is a
            // LightingModel.
            if (this.DataContext == null)
            {
                return;
            }
            // The mode is read fresh on each event, so only the getter that matches the current
            // mode is used.
            if (ApplicationSetting.GetApplicationSettingInstance().IsBasicMode)
            {
                // The getter is null until SetAndLoadDevice has fetched it, e.g. when the context
                // arrives before Loaded. In basic mode this is the only place in this file where
                // fetched values reach the model.
                if (this.ledGetter != null)
                {
                    ((LightingModel)this.DataContext).IsSwitchOffLightingWhenDisplayOff = Convert.ToBoolean(this.ledGetter.DisplayState);
                    ((LightingModel)this.DataContext).IsSwitchOffLightWhenIdle = Convert.ToBoolean(this.ledGetter.IdleState);
                    ((LightingModel)this.DataContext).SwitchOffMin = Convert.ToInt32(this.ledGetter.IdleStateValue) / 60;
                }
            }
            else
            {

                // Integer division drops partial minutes, so an IdleStateValue of 150 gives
                // SwitchOffMin 2.
                if (this.advanceLedGetter != null)
                {
                    ((LightingModel)this.DataContext).IsSwitchOffLightingWhenDisplayOff = Convert.ToBoolean(this.advanceLedGetter.DisplayState);
                    ((LightingModel)this.DataContext).IsSwitchOffLightWhenIdle = Convert.ToBoolean(this.advanceLedGetter.IdleState);
                    ((LightingModel)this.DataContext).SwitchOffMin = Convert.ToInt32(this.advanceLedGetter.IdleStateValue) / 60;
                }
            }
        }
        /// <summary>
        /// Reacts to display power changes reported by PowerManager. Display on turns lighting back
        /// on; display off turns it off only if the display check box is checked. Power states are
        /// sent only in advanced mode, and in basic mode only isLightingOff changes.
        /// </summary>
        void MonitorOnChanged(object sender, EventArgs e)
        {
            try
            {
                if (objDevice == null)
                {
                    return;
                }

                // Turning lighting back on does not depend on the check box, so it is restored
                // whenever the display returns.
                if (PowerManager.IsMonitorOn)
                {
                    RzLogger.FunctionExecutionTimeLog("RequestToBackend, " + objDevice.Name + ", Lighting, MonitorOnChanged, IsMonitorOn=True");
                    RzLogger.WriteLogs("RequestToBackend, " + objDevice.Name + ", Lighting, MonitorOnChanged, IsMonitorOn=True");
                    if (!ApplicationSetting.GetApplicationSettingInstance().IsBasicMode)
                    {
                        LedPowerState state = new LedPowerState();
                        state.Device = UtilityFunctions.ConvertDevice(objDevice);
                        state.State = 1;
                        _ledPowerStateClient.Set(state);
                    }
                    // Set in both modes so the idle tick sees the current state.
                    isLightingOff = false;
                }
                else if (DisplayCheckBox.IsChecked.Value)
                {
                    RzLogger.FunctionExecutionTimeLog("RequestToBackend, " + objDevice.Name + ", Lighting, MonitorOnChanged, IsMonitorOn=False");
                    RzLogger.WriteLogs("RequestToBackend, " + objDevice.Name + ", Lighting, MonitorOnChanged, IsMonitorOn=False");
                    if (!ApplicationSetting.GetApplicationSettingInstance().IsBasicMode)
                    {
                        //Code for Advance mode
                        LedPowerState state = new LedPowerState();
                        state.Device = UtilityFunctions.ConvertDevice(objDevice);
                        state.State = 0;
                        _ledPowerStateClient.Set(state);
                    }

                    isLightingOff = true;
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Stack Trace: "  + Environment.NewLine + ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Measures time since the last input and compares it with SwitchOffMin. Crossing the limit
        /// sends off once, and input after that sends on once; isLightingOff guards both.
        /// </summary>
        void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                tagLASTINPUTINFO vLastInputInfo;
                vLastInputInfo = new tagLASTINPUTINFO();
                // GetLastInputInfo fails unless cbSize holds the structure size (8 bytes); dwTime
                // is overwritten on success.
                vLastInputInfo.cbSize = (uint)Marshal.SizeOf(vLastInputInfo);
                vLastInputInfo.dwTime = 0;

                if (this.DataContext == null || objDevice == null)
                {
                    return;
                }
                if (GetLastInputInfo(ref vLastInputInfo) && this.dataContextSet)
                {
                    // Both values are millisecond tick counts, so the difference is idle time in
                    // ms. Dividing the decimal by 1000 keeps fractions, e.g. 300500 ms gives 300.5
                    // s.
                    decimal ideltime = Environment.TickCount - vLastInputInfo.dwTime;
                    if (((LightingModel)this.DataContext).IsSwitchOffLightWhenIdle)
                    {
                        // With SwitchOffMin 5 the limit is 300 s, so 300.5 s idle turns lighting
                        // off. Exactly 300 s matches neither branch and changes nothing.
                        if (ideltime / 1000 > ((LightingModel)this.DataContext).SwitchOffMin * 60 && !isLightingOff)
                        {
                            RzLogger.WriteLogs("RequestToBackend, " + objDevice.Name + ", Lighting, dispatcherTimer_Tick, isLightingOff=False");
                            RzLogger.FunctionExecutionTimeLog("RequestToBackend, " + objDevice.Name + ", Lighting, dispatcherTimer_Tick, isLightingOff=False");
                            if (!ApplicationSetting.GetApplicationSettingInstance().IsBasicMode)
                            {
                                //Code for Advance mode
                                LedPowerState state = new LedPowerState();
                                state.Device = UtilityFunctions.ConvertDevice(objDevice);
                                state.State = 0;
                                _ledPowerStateClient.Set(state);
                            }
                            // Set in basic mode too, where no backend request is sent.
                            isLightingOff = true;
                        }
                        else if (ideltime / 1000 < ((LightingModel)this.DataContext).SwitchOffMin * 60 && isLightingOff)
                        {
                            RzLogger.WriteLogs("RequestToBackend, " + objDevice.Name + ", Lighting, dispatcherTimer_Tick, isLightingOff=True");
                            RzLogger.FunctionExecutionTimeLog("RequestToBackend, " + objDevice.Name + ", Lighting, dispatcherTimer_Tick, isLightingOff=True");
                            if (!ApplicationSetting.GetApplicationSettingInstance().IsBasicMode)
                            {
                                //Code for Advance mode
                                LedPowerState state = new LedPowerState();
                                state.Device = UtilityFunctions.ConvertDevice(objDevice);
                                state.State = 1;
                                _ledPowerStateClient.Set(state);
                            }
                            isLightingOff = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Stack Trace: " + Environment.NewLine + ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Stores the device and fetches its saved settings. Basic mode fetches synchronously and
        /// leaves copying to the data-context handler. Advanced mode awaits the fetch, then updates
        /// the model and check boxes on the UI thread. Exceptions are logged, not thrown, so
        /// callers such as OnLoad continue.
        /// </summary>
        public async Task SetAndLoadDevice(DeviceInfo objDevice)
        {
            try
            {
                // Stored first so the handlers use this device even if the fetch below fails.
                this.objDevice = objDevice;
                if (ApplicationSetting.GetApplicationSettingInstance().IsBasicMode)
                {
                    this.ledGetter = this._basicLedClient.GetByDeviceHandle(objDevice.Handle);
                }
                else
                {
                    this.advanceLedGetter = await this._advancePowerSettingsClient.GetByDeviceHandle(objDevice.Handle);
                    // Runs the update on the control's dispatcher thread, which owns the model
                    // binding and the check boxes, whatever thread the await resumed on.
                    this.Dispatcher.Invoke(new Action(() =>
                    { 
                        if (this.DataContext == null)
                        {
                            return;
                        }
                        // Cleared for the writes below so a ValueChanged caused by the new
                        // SwitchOffMin does not send the loaded value back; restored afterwards.
                        _isUICall = false;
                        ((LightingModel)this.DataContext).IsSwitchOffLightingWhenDisplayOff = Convert.ToBoolean(this.advanceLedGetter.DisplayState);
                        ((LightingModel)this.DataContext).IsSwitchOffLightWhenIdle = Convert.ToBoolean(this.advanceLedGetter.IdleState);
                        ((LightingModel)this.DataContext).SwitchOffMin = Convert.ToInt32(this.advanceLedGetter.IdleStateValue) / 60;
                        updateControlsBinding();
                        _isUICall = true;
                    }));
                    
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Stack Trace: " + Environment.NewLine + ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Sets the check boxes straight from the advanced getter; does nothing before that getter
        /// has been fetched.
        /// </summary>
        private void updateControlsBinding()
        {
            if (this.advanceLedGetter != null)
            {
               this.DisplayCheckBox.IsChecked = Convert.ToBoolean(this.advanceLedGetter.DisplayState);
               this.isIdleEnabled.IsChecked = Convert.ToBoolean(this.advanceLedGetter.IdleState);
            }
        } 

        /// <summary>
        /// Sends the new display setting together with the current idle check box state, so
        /// changing one check box keeps the other setting. Basic mode sends the device as it is;
        /// advanced mode converts it and adds the active profile.
        /// </summary>
        private void DisplayCheckBox_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Built for both modes but sent only in basic mode.
                BasicLedPowerSettings ledSetter = new BasicLedPowerSettings();
                ledSetter.Device = this.objDevice;
                // The two branches differ only in DisplayState (1 when checked, 0 when not) and
                // the log text.
                if ((sender as CheckBox).IsChecked.Value)
                {
                    ledSetter.IdleState = (uint)(this.isIdleEnabled.IsChecked.Value ? 1 : 0);
                    ledSetter.DisplayState = 1;
                    RzLogger.FunctionExecutionTimeLog("RequestToBackend, " + objDevice.Name + ", Lighting, CheckBox_Click, IsChecked=True");
                    if (ApplicationSetting.GetApplicationSettingInstance().IsBasicMode)
                    {
                        //Code for Basic mode
                        _basicLedClient.Set(ledSetter);
                    }
                    else
                    {
                        //Code for Advance mode
                        LedPowerSettings ledSettingSetter = new LedPowerSettings();
                        ledSettingSetter.Device = UtilityFunctions.ConvertDevice(objDevice);
                        ledSettingSetter.IdleState = (uint)(this.isIdleEnabled.IsChecked.Value ? 1 : 0);
                        ledSettingSetter.DisplayState = 1;
                        ledSettingSetter.Profile = GetSetProfile;
                        _advancePowerSettingsClient.Set(ledSettingSetter);
                    }
                }
                else
                {
                    ledSetter.IdleState = (uint)(this.isIdleEnabled.IsChecked.Value ? 1 : 0);
                    ledSetter.DisplayState = 0;
                    RzLogger.FunctionExecutionTimeLog("RequestToBackend, " + objDevice.Name + ", Lighting, CheckBox_Click, IsChecked=False");
                    if (ApplicationSetting.GetApplicationSettingInstance().IsBasicMode)
                    {
                        //Code for Basic mode
                        _basicLedClient.Set(ledSetter);
                    }
                    else
                    {
                        //Code for Advance mode
                        LedPowerSettings ledSettingSetter = new LedPowerSettings();
                        ledSettingSetter.Device = UtilityFunctions.ConvertDevice(objDevice);
                        ledSettingSetter.IdleState = (uint)(this.isIdleEnabled.IsChecked.Value ? 1 : 0);
                        ledSettingSetter.DisplayState = 0;
                        ledSettingSetter.Profile = GetSetProfile;
                        _advancePowerSettingsClient.Set(ledSettingSetter);
                    }
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + (objDevice != null ? objDevice.Name : string.Empty) + Environment.NewLine + "Stack Trace: " + Environment.NewLine + ex.StackTrace.ToString());
            }
        }


        /// <summary>
        /// Mirror of DisplayCheckBox_Click: IdleState comes from this check box and DisplayState
        /// from the display check box, sent through the client for the current mode.
        /// </summary>
        private void isIdleEnabled_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BasicLedPowerSettings ledSetter = new BasicLedPowerSettings();
                ledSetter.Device = this.objDevice;
                if ((sender as CheckBox).IsChecked.Value)
                {
                    // IdleState is 1 here and 0 in the else branch; DisplayState copies the
                    // display check box either way.
                    ledSetter.IdleState = 1;
                    ledSetter.DisplayState = (uint)(this.DisplayCheckBox.IsChecked.Value ? 1 : 0);
                    RzLogger.FunctionExecutionTimeLog("RequestToBackend, " + objDevice.Name + ", Lighting, isIdleEnabled_Click, IsChecked=True");
                    if (ApplicationSetting.GetApplicationSettingInstance().IsBasicMode)
                    {
                        //Code for Basic mode
                        _basicLedClient.Set(ledSetter);
                    }
                    else
                    {
                        //Code for Advance mode
                        LedPowerSettings ledSettingSetter = new LedPowerSettings();
                        ledSettingSetter.Device = this.objDevice;
                        ledSettingSetter.IdleState = 1;
                        ledSettingSetter.DisplayState = (uint)(this.DisplayCheckBox.IsChecked.Value ? 1 : 0);
                        ledSettingSetter.Profile = GetSetProfile;
                        _advancePowerSettingsClient.Set(ledSettingSetter);
                    }
                }
                else
                {
                    ledSetter.IdleState = 0;
                    ledSetter.DisplayState = (uint)(this.DisplayCheckBox.IsChecked.Value ? 1 : 0);
                    RzLogger.FunctionExecutionTimeLog("RequestToBackend, " + objDevice.Name + ", Lighting, isIdleEnabled_Click, IsChecked=False");
                    if (ApplicationSetting.GetApplicationSettingInstance().IsBasicMode)
                    {
                        //Code for Basic mode
                        _basicLedClient.Set(ledSetter);
                    }
                    else
                    {
                        //Code for Advance mode
                        LedPowerSettings ledSettingSetter = new LedPowerSettings();
                        ledSettingSetter.Device = this.objDevice;
                        ledSettingSetter.IdleState = 0;
                        ledSettingSetter.DisplayState = (uint)(this.DisplayCheckBox.IsChecked.Value ? 1 : 0);
                        ledSettingSetter.Profile = GetSetProfile;
                        _advancePowerSettingsClient.Set(ledSettingSetter);
                    }
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + (objDevice != null ? objDevice.Name : string.Empty) + Environment.NewLine + "Stack Trace: " + Environment.NewLine + ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Rounds the dragged value to whole minutes, sends it, then clears dragStarted so later
        /// ValueChanged events send again. The rounding assignment runs while dragStarted is still
        /// true, so the ValueChanged it raises sends nothing.
        /// </summary>
        private void IdleSlider_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            try
            {
                ((Slider)sender).Value = CalculateAccelerationValue(((Slider)sender).Value);
                RzLogger.FunctionExecutionTimeLog("RequestToBackend, " + objDevice.Name + ", Lighting, IdleSlider_DragCompleted");
                if (ApplicationSetting.GetApplicationSettingInstance().IsBasicMode)
                {
                    //Code for Basic mode
                    BasicLedPowerSettings ledSetter = new BasicLedPowerSettings();
                    ledSetter.Device = this.objDevice;
                    // Basic mode sends IdleState 1 and no minute value; advanced mode below also
                    // sends the minutes as seconds.
                    ledSetter.IdleState = 1;
                    ledSetter.DisplayState = (uint)(this.DisplayCheckBox.IsChecked.Value ? 1 : 0);
                    _basicLedClient.Set(ledSetter);
                }
                else
                {
                    LedPowerSettings ledSetter = new LedPowerSettings();
                    ledSetter.Device = this.objDevice;
                    ledSetter.IdleState = 1;
                    // Slider minutes become seconds, e.g. 5 gives 300, the unit that loading
                    // divides by 60.
                    ledSetter.IdleStateValue = (uint)(((Slider)sender).Value * 60);
                    ledSetter.DisplayState = (uint)(this.DisplayCheckBox.IsChecked.Value ? 1 : 0);
                    ledSetter.Profile = GetSetProfile;
                    _advancePowerSettingsClient.Set(ledSetter);
                }
                dragStarted = false;
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + (objDevice != null ? objDevice.Name : string.Empty) + Environment.NewLine + "Stack Trace: " + Environment.NewLine + ex.StackTrace.ToString());
            }
        }

        private void Slider_DragStarted(object sender, DragStartedEventArgs e)
        {
            dragStarted = true;
        }
        /// <summary>
        /// Sends only for changes that come from neither a drag nor SetAndLoadDevice, such as those
        /// made by the mouse wheel handler below.
        /// </summary>
        private void IdleSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!dragStarted)
            {
                if (_isUICall)
                {
                    if (this._basicLedClient != null && this._advancePowerSettingsClient != null)
                    {
                        try
                        {
                            RzLogger.FunctionExecutionTimeLog("RequestToBackend, " + objDevice.Name + ", Lighting, IdleSlider_ValueChanged");
                            ((Slider)sender).Value = CalculateAccelerationValue(((Slider)sender).Value);
                            if (ApplicationSetting.GetApplicationSettingInstance().IsBasicMode)
                            {
                                //Code for Basic mode
                                BasicLedPowerSettings ledSetter = new BasicLedPowerSettings();
                                ledSetter.Device = this.objDevice;
                                ledSetter.IdleState = 1;
                                ledSetter.DisplayState = (uint)(this.DisplayCheckBox.IsChecked.Value ? 1 : 0);
                                _basicLedClient.Set(ledSetter);
                            }
                            else
                            {
                                LedPowerSettings ledSetter = new LedPowerSettings();
                                ledSetter.Device = this.objDevice;
                                // Unlike DragCompleted, advanced mode here keeps the idle check
                                // box state instead of forcing IdleState to 1.
                                ledSetter.IdleState = (uint)(this.isIdleEnabled.IsChecked.Value ? 1 : 0);
                                ledSetter.IdleStateValue = (uint)(((Slider)sender).Value * 60);
                                ledSetter.DisplayState = (uint)(this.DisplayCheckBox.IsChecked.Value ? 1 : 0);
                                ledSetter.Profile = GetSetProfile;
                                _advancePowerSettingsClient.Set(ledSetter);
                            }
                        }
                        catch (Exception ex)
                        {
                            RzLogger.WriteLogs("Device Name: " + (objDevice != null ? objDevice.Name : string.Empty) + Environment.NewLine + "Stack Trace: " + Environment.NewLine + ex.StackTrace.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One standard wheel notch (Delta 120) moves the slider one step, and integer division
        /// turns a Delta below 120 into 0. Marking the event handled keeps it from reaching other
        /// handlers.
        /// </summary>
        private void IdleSlider_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
            ((Slider)sender).Value = ((Slider)sender).Value + (e.Delta / 120);
        }

        #region language
        /// <summary>
        /// set language string from user profile
        /// </summary>
        private void SetLanguageDictionary()
        {
            // Any failure, such as an unknown culture or a missing resource file, is swallowed and
            // leaves the resources as they were.
            try
            {
                string culturevalue = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture;
                if (!string.IsNullOrEmpty(culturevalue))
                {
                    // Points into the CommonControls assembly, e.g. culture "fr-FR" gives
                    // Strings/StringResources.fr-FR.xaml.
                    string uriString = "pack://application:,,,/Ixtelin.Welbevia.CommonControls;component/" + "Strings/StringResources." + culturevalue + ".xaml";
                    var dict = new ResourceDictionary();
                    dict.Source = new Uri(uriString, UriKind.Absolute);
                    // Merged into this control's own resources, so resource lookups inside the
                    // control find these strings.
                    this.Resources.MergedDictionaries.Add(dict);
                }
            }
            catch (Exception)
            {
            }
        }



        #endregion
        private void HelpBtn_Click(object sender, RoutedEventArgs e)
        {

        }


        /// <summary>
        /// Rounds in the direction of movement: with previousValue 5, a value of 4.3 gives 4, and
        /// with previousValue 4, a value of 4.3 gives 5; equal values round up. The result is
        /// stored, so the drag and value-changed paths share one history.
        /// </summary>
        private double CalculateAccelerationValue(double value)
        {
            double temp = 0;

            if (previousValue > value)
            {
                temp = Math.Floor(value);
            }
            else
            {
                temp = Math.Ceiling(value);
            }

            previousValue = temp;

            return temp;

        }

        /// <summary>
        /// Opens the tooltip to the right of the help button.
        /// </summary>
        private void helpBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            this.HelpBtnTooltip.IsOpen = true;
            this.HelpBtnTooltip.PlacementTarget = this.helpBtn;
            this.HelpBtnTooltip.Placement = PlacementMode.Right;
        }

        private void helpBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            this.HelpBtnTooltip.IsOpen = false;
        }

        /// <summary>
        /// Does the same as MouseEnter, so a mouse-up on the button opens the tooltip again.
        /// </summary>
        private void helpBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            this.HelpBtnTooltip.IsOpen = true;
            this.HelpBtnTooltip.PlacementTarget = this.helpBtn;
            this.HelpBtnTooltip.Placement = PlacementMode.Right;
        }
    };


    /// <summary>
    /// Returns true only when the first two values are both true booleans, and any further values
    /// are ignored, e.g. {true, true, false} gives true. With fewer than two values, or a non-bool
    /// among the first two, it returns the values array itself.
    /// </summary>
    public class AndMultiValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 2)
                return values;

            if (values[0] is bool && values[1] is bool)
            {
                return ((bool)values[0] && (bool)values[1]);
            }
            return values;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Converting back is unsupported, so bindings using this converter must be one-way.
            throw new NotSupportedException();
        }
    }

}
