/*
 * A WPF control that shows a device's sleep timeout in minutes on a slider and writes user changes
 * back through PowerManagementClient. SetAndLoadDevice reads the stored configuration and sets the
 * slider with _isUICall cleared, so that change is not saved back. User changes are saved either
 * when a drag ends or on any value change outside a drag. Both paths re-read the stored
 * configuration, copy it into the shared power object, replace the sleep time with the slider
 * minutes times 60, and call Set. Exceptions in the load and save paths are logged rather than
 * rethrown.
 */
using Ixtelin.Welbevia.Common;
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Contract;
using Contract.Common;
using Contract.PowerManagementLib;
using Ixtelin.Welbevia.Logging;

namespace Ixtelin.Welbevia.BlinkScrollLightControl
{
    /// <summary>
    /// Interaction logic for BlinkScrollWheelLightControl.xaml
    /// </summary>
    public partial class BlinkScrollWheelLightControl
    {
        #region Constructor and Initializer
        /// <summary>
        /// The device currently shown, replaced on each SetAndLoadDevice call; its Handle selects
        /// which configuration is read and written.
        /// </summary>
        private DeviceInfo objDevice;

        private PowerManagementClient _powerMgmClient;
            /// <summary>
            /// True except while SetAndLoadDevice sets the slider, so ValueChanged saves only
            /// changes that did not come from loading.
            /// </summary>
            private bool _isUICall = true;
            /// <summary>
            /// One PowerManagement object reused for every Set. Its Device comes from
            /// SetAndLoadDevice, and its other fields are refreshed from the stored configuration
            /// before each write.
            /// </summary>
            private PowerManagement power;
        /// <summary>
        /// True from DragStarted until DragCompleted finishes its save, so that ValueChanged skips
        /// the intermediate values a drag produces.
        /// </summary>
        private bool dragStarted;

        public BlinkScrollWheelLightControl()
        {
            InitializeComponent();
            objDevice = new DeviceInfo();
            _powerMgmClient = new PowerManagementClient();
            power = new PowerManagement();
        }

        #endregion

        #region Event Functions

        private void HelpBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        #endregion Event Functions

        #region DataBinding Methods

        /// <summary>
        /// Call from HardwarePage in UI to set and load device with new device every time when new device is choose
        /// and also need when init the control at start mode first load
        /// </summary>
        public void SetAndLoadDevice(DeviceInfo objDevice)
        {
            try
            {
            RzLogger.WriteLogs("RequestToBackend, " + objDevice.Name + ", Power, SetAndLoadDevice");
            RzLogger.FunctionExecutionTimeLog("RequestToBackend, " + objDevice.Name + ", Power, SetAndLoadDevice");
            this.objDevice = objDevice;
            Device device = objDevice;
            device.Handle = objDevice.Handle;

            // The stored configuration supplies the sleep time shown on the slider.
            var objActualConfiguration = _powerMgmClient.GetByDeviceHandle(objDevice.Handle);
         
                this.power.Device = device;
                // Setting the slider raises ValueChanged, and with this flag false that handler
                // does not send the value straight back to the device.
                _isUICall = false;
                Dispatcher.Invoke(delegate
            {
                // Seconds become minutes for display, so 600 seconds shows 10; any value under 60,
                // including 0, shows 15 instead.
                blinklightslider.Value = (objActualConfiguration.SleepModeInSeconds >= 60) ? (objActualConfiguration.SleepModeInSeconds / 60) : 15;
            });
                // Restored so that later user changes are saved again.
                _isUICall = true;
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Stack Trace: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// method to load the language dictionary
        /// </summary>
        private void SetLanguageDictionary()
        {
            try
            {
                // An empty or null culture name leaves the control's resources unchanged.
                string localculturename = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture;
                if (!string.IsNullOrEmpty(localculturename))
                {
                    string languageFileName = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources." + localculturename + ".xaml";
                    var langRd = new ResourceDictionary { Source = new Uri(languageFileName, UriKind.Absolute) };
                    // Each call adds another merged dictionary rather than replacing an earlier
                    // one.
                    Resources.MergedDictionaries.Add(langRd);
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        #endregion DataBinding Methods

        #region Slider Value

        private void Slider_DragStarted(object sender, RoutedEventArgs e)
        {
            dragStarted = true;
        }

        private void Slider_DragCompleted(object sender, RoutedEventArgs e)
        {
                try
                {
                 //  Direct value assignment to device config works as there is no Installation type involved in this control.
                  var existingConfig= _powerMgmClient.GetByDeviceHandle(objDevice.Handle);
                  // The other fields are copied from the stored configuration so that Set sends
                  // them back unchanged and only the sleep time differs.
                  this.power.BlinkLedPercentage = existingConfig.BlinkLedPercentage;
                  this.power.Color = existingConfig.Color;
                  this.power.DockChargingEffect = existingConfig.DockChargingEffect;
                  this.power.SleepModeInSeconds = existingConfig.SleepModeInSeconds;
                  // Minutes become seconds, and the cast drops any fraction, so 5 gives 300 and
                  // 2.51 gives 150.
                  this.power.SleepModeInSeconds = (int) (blinklightslider.Value * 60);                  
                  _powerMgmClient.Set(this.power);
                    // Cleared only after a successful save, which lets non-drag changes save
                    // again.
                    this.dragStarted = false;
                }
                catch (Exception ex)
                {
                RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Stack Trace: " + Environment.NewLine + ex.ToString());
            }
        }

        private void Slider_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the preview event handled consumes wheel input over the slider here, so it
            // stops routing further.
            e.Handled = true;
        }

        #endregion Slider Value

        #region ValueChanged

        /// <summary>
        /// use to update the slider value
        /// </summary>
        private void blinklightslider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // A save needs no drag in progress, a change not caused by loading, and a loaded
            // device whose Product_ID is nonzero.
            if (!this.dragStarted && this.power != null && _powerMgmClient != null && _isUICall && objDevice != null && objDevice.Product_ID != 0)
            {
                try
                {
                    //   Direct value assignment to device config works as there is no Installation type involved in this control. 
                    var existingConfig = _powerMgmClient.GetByDeviceHandle(objDevice.Handle);
                    // As in DragCompleted, the stored fields are copied so that only the sleep
                    // time changes when Set is called.
                    this.power.BlinkLedPercentage = existingConfig.BlinkLedPercentage;
                    this.power.Color = existingConfig.Color;
                    this.power.DockChargingEffect = existingConfig.DockChargingEffect;
                    this.power.SleepModeInSeconds = existingConfig.SleepModeInSeconds;
                    // Same minutes-to-seconds conversion as at drag end, for example 10 becomes
                    // 600.
                    this.power.SleepModeInSeconds = (int)(blinklightslider.Value * 60);

                    _powerMgmClient.Set(this.power);

                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Stack Trace: " + Environment.NewLine + ex.ToString());
                }


            }
        }
        #endregion ValueChanged

        #region IssueFixes

        #region ToolTips
        private void helpBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            // The tooltip opens to the right of the help button while the pointer is over it.
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = PlacementMode.Right;
        }
        private void helpBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            HelpBtnTooltip.IsOpen = false;
        }
        private void helpBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // A mouse-up reopens the tooltip in the same position, even after it was closed.
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = PlacementMode.Right;
        }
        #endregion ToolTips

        #endregion IssueFixes
    }
}
