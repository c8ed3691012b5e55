/*
 * A WPF user control switches a device's function-row keys between function-key mode and
 * multimedia mode. OnLoad takes the active profile and the current device, fetches that device's
 * switch through SetAndLoadDevice, and copies the switch's FNKeyState onto two radio buttons and
 * the FunctionKeyModel in DataContext. Clicking a radio button that is not already checked calls
 * UpdateKeyState. That method updates the buttons and model, writes the state and profile back
 * through the same client, and raises FunctionKeyModeChanged. The fetched switch is shared state,
 * and while it is null both reading and writing are skipped.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Ixtelin.Welbevia.Common;
using Contract.Common;
using Contract.System.FunctionSwitchLib;

namespace Ixtelin.Welbevia.FunctionKeyControl
{
    /// <summary>
    /// Interaction logic for FunctionKeyControl.xaml
    /// </summary>
    public partial class FunctionKeyControl : UserControl
    {
        //Member Variables
        DeviceInfo objDevice;

        /// <summary>
        /// One client instance serves both the fetch in SetAndLoadDevice and the write in
        /// UpdateKeyState.
        /// </summary>
        FunctionSwitchClient objFunctionSwitchClient;

        /// <summary>
        /// Holds the switch last returned for the current device; it is null before the first fetch
        /// and after a failed one.
        /// </summary>
        FunctionSwitch objFunctionSwitch = null;

        /// <summary>
        /// To set/get active profile
        /// </summary>
        public Contract.Common.Profile GetSetProfile { get; set; }


        /// <summary>
        /// This event fires when the function key mode is been changed
        /// </summary>
        public event FunctionKeyModeChangedEvent FunctionKeyModeChanged;

        /// <summary>
        /// This event fires when the function key mode is been changed
        /// </summary>
        public delegate void FunctionKeyModeChangedEvent();

        public FunctionKeyControl()
        {
            InitializeComponent();

            objDevice = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice;

            objFunctionSwitchClient = new FunctionSwitchClient();

            this.Loaded += FunctionKeyControl_Loaded;

        }

        private void FunctionKeyControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        public void OnLoad()
        {

        
            // Stored so UpdateKeyState can attach this profile to every write.
            GetSetProfile = ApplicationSetting._instance.ActiveProfile;

            SetAndLoadDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice); 

            if (objFunctionSwitch == null)
                return;

            //Update the function key state based on service
            this.Dispatcher.Invoke(() =>
            {
                // A true FNKeyState means multimedia mode, so the function-key button shows the
                // inverse: FNKeyState false checks functionKeysRB and unchecks multimediaKeysRB.
                functionKeysRB.IsChecked = !(objFunctionSwitch.FNKeyState);
                // The chained assignment sets the model flag first and then gives the same value
                // to the button; the cast throws unless DataContext is a FunctionKeyModel.
                multimediaKeysRB.IsChecked = ((Model.FunctionKeyModel)this.DataContext).IsMultimediaEnabled = objFunctionSwitch.FNKeyState;

            });

        }
        /// <summary>
        /// Set and initialize on device change event
        /// </summary>
        /// <param name="objDevice"></param>
        public void SetAndLoadDevice(DeviceInfo objDevice)
        {
            try
            {
                // Cleared before the request so a failed lookup leaves null rather than the
                // previous device's switch; callers then skip the switch while it is null.
                objFunctionSwitch = null;
                this.objDevice = objDevice;

                Logging.RzLogger.WriteLogs("RequestToBackend, " + objDevice.Name + ", Function Key Switch, SetAndLoadDevice");
                Logging.RzLogger.FunctionExecutionTimeLog("RequestToBackend, " + objDevice.Name + ", Function Key Switch, SetAndLoadDevice");
                objFunctionSwitch= objFunctionSwitchClient.GetByDeviceHandle(objDevice.Handle);

            }
            catch (Exception ex)
            {
                // The exception is only logged, so callers continue with objFunctionSwitch still
                // null.
                Logging.RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());

            }

        }

        private void HelpBtn_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Language Dictionary.
        /// </summary>
        private void SetLanguageDictionary()
        {
            try
            {
                string langCode = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture;

                // A null or empty culture code leaves the control's resources unchanged.
                if (!string.IsNullOrEmpty(langCode))
                {
                    var uriRes = @"pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources." + langCode + ".xaml";

                    ResourceDictionary resDictionary = new ResourceDictionary();
                    resDictionary.Source = new Uri(uriRes, UriKind.Absolute);

                    // Each call appends another dictionary to the merged list rather than
                    // replacing an earlier one.
                    this.Resources.MergedDictionaries.Add(resDictionary);
                }
            }
            catch (Exception)
            {

            }
        }

        private void helpBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering and releasing the mouse both open the same tooltip to the left of the help
            // button; only MouseLeave closes it.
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

        private void functionKeysRB_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // PreviewMouseUp tunnels before the RadioButton handles the click, so IsChecked still
            // holds the old value and only a click on the unselected button changes the mode.
            if (!functionKeysRB.IsChecked.Value)
            {
                // True selects function-key mode; the multimedia handler passes false.
                UpdateKeyState(true);
            }
        }

        private void multimediaKeysRB_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!multimediaKeysRB.IsChecked.Value)
            {
                UpdateKeyState(false);
            }
        }

        /// <summary>
        /// Function to update function key state
        /// </summary>
        /// <param name="fnState">function key state</param>
        private void UpdateKeyState(bool fnState)
        {
            if (objFunctionSwitch == null)
                return;

            // The buttons and model change before the backend call, so they show the new mode even
            // if Set fails.
            functionKeysRB.IsChecked = fnState;
            multimediaKeysRB.IsChecked = ((Model.FunctionKeyModel)this.DataContext).IsMultimediaEnabled = !fnState;

            //// Update the function key state in the backend
            objFunctionSwitch.FNKeyState = !fnState;
            // FNKeyState was just set to the inverse of fnState, so selecting function keys (true)
            // stores false, the same encoding OnLoad reads.
            objFunctionSwitch.Profile = GetSetProfile;
            Logging.RzLogger.FunctionExecutionTimeLog("RequestToBackend, " + objDevice.Name + ", Function Key Switch, update Backend");
            // Set is not wrapped in a try block, so an exception here leaves the click handler and
            // FunctionKeyModeChanged is not raised.
            objFunctionSwitchClient.Set(objFunctionSwitch);

            // Raised only after Set returns and carries no arguments, so subscribers must read the
            // new mode themselves.
            FunctionKeyModeChanged?.Invoke();



        }
    }
}
