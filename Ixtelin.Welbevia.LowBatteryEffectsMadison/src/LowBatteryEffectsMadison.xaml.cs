/*
 * Shows a device's blink-LED percentage on a slider and writes user changes back through a
 * power-management client. SetAndLoadDevice stores the device, attaches it to the shared power
 * object and shows the stored percentage without writing it back. A user change is written on each
 * value change, or once when a drag completes. Each write first refetches the device's settings by
 * handle, so color, dock charging effect and sleep timeout are sent back unchanged. The help
 * button shows a tooltip to its left.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Contract.PowerManagementLib;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;

namespace Ixtelin.Welbevia.LowBatteryEffectsMadison
{
    /// <summary>
    /// Interaction logic for LowBatteryEffectsMadison.xaml
    /// </summary>
    public partial class LowBatteryEffectsMadison : UserControl
    {
        /// <summary>
        /// Target device for every fetch and write; replaced by SetAndLoadDevice.
        /// </summary>
        private DeviceInfo                      objDevice;
        private PowerManagementClient           _powerMgmClient;
        /// <summary>
        /// Settings object that every write fills in and sends; its Device is set in
        /// SetAndLoadDevice.
        /// </summary>
        private Contract.PowerManagementLib.PowerManagement power;
        /// <summary>
        /// True between drag start and a completed drag, so ValueChanged skips writes while the
        /// thumb moves.
        /// </summary>
        private bool                            dragStarted;
        /// <summary>
        /// False only while SetAndLoadDevice sets the slider, so that programmatic change is not
        /// written back.
        /// </summary>
        private bool                            _isUICall = true;

        public LowBatteryEffectsMadison()
        {
            InitializeComponent();
            objDevice = new DeviceInfo();
            _powerMgmClient = new PowerManagementClient();
            power = new Contract.PowerManagementLib.PowerManagement();
        }

        private void HelpBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        private void SetLanguageDictionary()
        {
            try
            {
                string CurrentCulture = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture;
                if (!string.IsNullOrEmpty(CurrentCulture))
                {
                    // For a culture of "en-US" the source ends in StringResources.en-US.xaml.
                    string uriString = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources." + CurrentCulture + ".xaml";
                    ResourceDictionary dictionary = new ResourceDictionary();
                    dictionary.Source = new Uri(uriString, UriKind.Absolute);
                    this.Resources.MergedDictionaries.Add(dictionary);
                }
            }
            catch (System.Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        public void SetAndLoadDevice(DeviceInfo objDevice)
        {
            try
            {
                RzLogger.WriteLogs("RequestToBackend, " + objDevice.Name + ", Power, SetAndLoadDevice");
                RzLogger.FunctionExecutionTimeLog("RequestToBackend, " + objDevice.Name + ", Power, SetAndLoadDevice");
                this.objDevice = objDevice;
                // Device.Handle is copied explicitly before the device is attached to the shared
                // power object.
                Contract.Common.Device device = objDevice;
                device.Handle = objDevice.Handle;

                // This local shadows the field; it only supplies the percentage to display.
                Contract.PowerManagementLib.PowerManagement power = _powerMgmClient.GetByDeviceHandle(objDevice.Handle);
                this.power.Device = device;
                // Without clearing the flag, setting Value would raise ValueChanged and send the
                // loaded value straight back to the device.
                _isUICall = false;
                lowbatterySlider.Value = power.BlinkLedPercentage;
                _isUICall = true;
            }
            catch(System.Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Stack Trace: " + Environment.NewLine + ex.ToString());
            }
        }

        private void Slider_DragStarted(object sender, RoutedEventArgs e)
        {
            dragStarted = true;
        }

        private void Slider_DragCompleted(object sender, RoutedEventArgs e)
        {
            try
            {
                // Refetching first keeps the other settings current, since the shared object may
                // be stale or never filled.
                Contract.PowerManagementLib.PowerManagement powermgm = _powerMgmClient.GetByDeviceHandle(objDevice.Handle);
                this.power.BlinkLedPercentage = powermgm.BlinkLedPercentage;
                this.power.Color = powermgm.Color;
                this.power.DockChargingEffect = powermgm.DockChargingEffect;
                this.power.SleepModeInSeconds = powermgm.SleepModeInSeconds;

                // The slider value is truncated, so 37.8 is sent as 37.
                this.power.BlinkLedPercentage = (int)lowbatterySlider.Value;
                _powerMgmClient.Set(this.power);
                // Reset only after a successful Set; ValueChanged stays blocked until then.
                dragStarted = false;
            }
            catch(System.Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Stack Trace: " + Environment.NewLine + ex.ToString());
            }
        }

        private void Slider_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the wheel event handled keeps the mouse wheel from changing the slider.
            e.Handled = true;
        }

        private void lowbatterySlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Writes only for user changes outside a drag, once a device with a nonzero Product_ID
            // is loaded.
            if (!dragStarted && power != null && _powerMgmClient != null && _isUICall && objDevice != null && objDevice.Product_ID != 0)
            {
                try
                {
                    // Same merge as on drag completion: current settings are fetched, then only
                    // the percentage is replaced.
                    Contract.PowerManagementLib.PowerManagement powermgm = _powerMgmClient.GetByDeviceHandle(objDevice.Handle);
                    this.power.BlinkLedPercentage = powermgm.BlinkLedPercentage;
                    this.power.Color = powermgm.Color;
                    this.power.DockChargingEffect = powermgm.DockChargingEffect;
                    this.power.SleepModeInSeconds = powermgm.SleepModeInSeconds;

                    this.power.BlinkLedPercentage = (int)lowbatterySlider.Value;
                    _powerMgmClient.Set(this.power);
                }
                catch (System.Exception ex)
                {
                    RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Stack Trace: " + Environment.NewLine + ex.ToString());
                }
            }
        }

        private void helpBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            // The tooltip opens to the left of the help button on hover and on mouse-up, and
            // closes when the pointer leaves.
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = PlacementMode.Left;
        }

        private void helpBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            HelpBtnTooltip.IsOpen = false;
        }

        private void helpBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = PlacementMode.Left;
        }
    }
}
