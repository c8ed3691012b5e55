/*
 * A WPF user control that shows and edits one device's gaming-mode settings: a three-way mode
 * selector and checkboxes for disabling the Windows key, Alt+Tab and Alt+F4. OnLoad reads the
 * active profile and current device from the application settings, fetches that device's
 * gaming-mode record through the controller client, and subscribes to game-mode state events.
 * UpdateDataContext copies the record into the GamingModeModel data context and then into the
 * controls. User changes go the other way through updateBackend, which writes the controls into
 * the same record and sends it back. Both directions also report the values through
 * UpdateDisableKeys.
 */
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Ixtelin.Welbevia.GamingModeControl
{
    /// <summary>
    /// Interaction logic for GamingMode.xaml
    /// </summary>
    public partial class GamingMode : UserControl
    {
        private DeviceInfo objDevice;
        /// <summary>
        /// Fetches the record by device handle and sends changed records back.
        /// </summary>
        private GamingModeControllerClient objGamingModeControllerClient;
        /// <summary>
        /// The current device's record, or null until a fetch succeeds; while it is null,
        /// UpdateDataContext leaves the model and controls unchanged.
        /// </summary>
        private Contract.GamingModeLib.GamingMode objGamingMode;
        public DeviceEventsClient dec;
        /// <summary>
        /// The state argument is the selector index: 0 off, 1 on, 2 on while a game runs, matching
        /// the branches in updateBackend. It is followed by the three checkbox values and whether a
        /// game is running.
        /// </summary>
        public delegate void UpdateDisableKeysEvent(int state, bool windowsKey, bool isAltTabKey, bool isAltF4Key, bool isGameRunning);
        public event UpdateDisableKeysEvent UpdateDisableKeys;

        /// <summary>
        /// Attached to the record on every save; OnLoad sets it from the active profile.
        /// </summary>
        public Contract.Common.Profile GetSetProfile { get; set; }

        /// <summary>
        /// Init GamingMode
        /// </summary>
        public GamingMode()
        {
            InitializeComponent();
            objDevice = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice;
            objGamingModeControllerClient = new GamingModeControllerClient();
            dec = DeviceEventsClient.getInstance();
            // The Loaded handler is empty, so callers must invoke OnLoad to load data and
            // subscribe to events. The Unloaded handler removes that subscription.
            Loaded += GamingMode_Loaded;
            Unloaded += GamingMode_Unloaded;
        }

        private void GamingMode_Unloaded(object sender, RoutedEventArgs e)
        {
            dec.OnGameModeStateChanged -= Dec_OnGameModeChanged;
        }

        private void GamingMode_Loaded(object sender, RoutedEventArgs e)
        {

        }

        public void OnLoad()
        {
            // Read before the load, because updateBackend attaches this profile to every record it
            // sends.
            GetSetProfile = ApplicationSetting.GetApplicationSettingInstance().ActiveProfile;
            SetAndLoadDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);
            dec.OnGameModeStateChanged += Dec_OnGameModeChanged;
        }

        /// <summary>
        /// True while a record is being reloaded. It blocks updateBackend, so selection and check
        /// events raised while the controls are filled are not sent back. The first
        /// UpdateDataContext that has a record clears it.
        /// </summary>
        private bool firstLoad = true;
        /// <summary>
        /// Events can arrive off the UI thread, so the model and controls are touched only inside
        /// Dispatcher.Invoke. Events for other devices are ignored.
        /// </summary>
        private void Dec_OnGameModeChanged(Contract.Common.Device device, bool value)
        {
            // Only matters when correct device
            if (device.Equals(UtilityFunctions.ConvertDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice)))
            {
                // Update UI as well
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // In mode 2 the selector stays as chosen. Otherwise the event value sets the
                    // state to 1 (true) or 0 (false), and UpdateUI redraws from it.
                    if (((GamingModeModel)DataContext).GamingModeState != 2)
                    {
                        if (value)
                            ((GamingModeModel)DataContext).GamingModeState = 1;
                        else
                            ((GamingModeModel)DataContext).GamingModeState = 0;
                        UpdateUI();
                    }
                    // isGameRunning is true only in mode 2 with value true. For example, mode 2
                    // plus true passes true, while mode 1 plus true passes false.
                    // UpdateDataContext then copies the stored record back over the model and
                    // controls.
                    UpdateDataContext((((GamingModeModel)DataContext).GamingModeState == 2) && value);
                });
            }
        }

        public void SetAndLoadDevice(DeviceInfo objDevice)
        {
            try
            {
                objGamingMode = null;
                // Set before the fetch so that controls changed by the reload do not trigger a
                // save. It stays true if the fetch returns null or throws.
                firstLoad = true;
                this.objDevice = objDevice;

                RzLogger.WriteLogs("RequestToBackend, " + objDevice.Name + ", " + "Gaming Mode" + ", " + "SetAndLoadDevice");
                RzLogger.FunctionExecutionTimeLog("RequestToBackend, " + objDevice.Name + ", " + "Gaming Mode" + ", " + "SetAndLoadDevice");
                // The fetch runs on the caller's thread; only the control update is dispatched to
                // the UI thread.
                objGamingMode = objGamingModeControllerClient.GetByDeviceHandle(objDevice.Handle);
                Dispatcher.Invoke(
                    delegate
                    {
                        UpdateDataContext(false);
                    }
                );
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed. If the fetch threw, objGamingMode stays
                // null and the controls keep their previous values.
                RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + e.ToString());
            }
        }

        /// <summary>
        /// The selector is set before the checkboxes. The selection handler forces the Windows-key
        /// box to a default, and the following lines then overwrite it with the stored value.
        /// isGameRunning is only passed on to UpdateDisableKeys.
        /// </summary>
        private void UpdateDataContext(bool isGameRunning = false)
        {
            if (objGamingMode != null)
            {
                ((GamingModeModel)DataContext).GamingModeState = Convert.ToInt32(objGamingMode.State);
                ((GamingModeModel)DataContext).IsDisableAltF4 = Convert.ToBoolean(objGamingMode.DisableAltF4State);
                ((GamingModeModel)DataContext).IsDisableAltTab = Convert.ToBoolean(objGamingMode.DisableAltTabState);
                ((GamingModeModel)DataContext).IsDisableWindowsKey = Convert.ToBoolean(objGamingMode.DisableWindowsKeyState);

                cmbToggleGamingMode.SelectedIndex = ((GamingModeModel)DataContext).GamingModeState;
                chkDisableAltF4.IsChecked = ((GamingModeModel)DataContext).IsDisableAltF4;
                chkDisableAltTab.IsChecked = ((GamingModeModel)DataContext).IsDisableAltTab;
                chkDisableWindowsKey.IsChecked = ((GamingModeModel)DataContext).IsDisableWindowsKey;

                // Values are read back from the controls after they have been set, so listeners
                // see what is displayed.
                UpdateDisableKeys?.Invoke(this.cmbToggleGamingMode.SelectedIndex, this.chkDisableWindowsKey.IsChecked.Value, this.chkDisableAltTab.IsChecked.Value, this.chkDisableAltF4.IsChecked.Value, isGameRunning);

                firstLoad = false;
            }
        }

        /// <summary>
        /// Writes the controls into objGamingMode and sends it. Nothing happens during a load or
        /// when nothing is selected (-1). The three branches copy the checkboxes the same way and
        /// differ only in State, which is 1, 2 or 0.
        /// </summary>
        private void updateBackend()
        {
            if (!firstLoad)
            {
                if (cmbToggleGamingMode.SelectedIndex != -1)
                {
                    if (cmbToggleGamingMode.SelectedIndex == 1) //Toggle ON
                    {
                        objGamingMode.DisableAltF4State = (uint)(this.chkDisableAltF4.IsChecked.Value ? 1 : 0);
                        objGamingMode.DisableAltTabState = (uint)(this.chkDisableAltTab.IsChecked.Value ? 1 : 0);
                        objGamingMode.DisableWindowsKeyState = (uint)(this.chkDisableWindowsKey.IsChecked.Value ? 1 : 0);
                        objGamingMode.State = (Contract.GamingModeLib.GamingModeState)(UInt32)1;
                    }
                    else if (cmbToggleGamingMode.SelectedIndex == 2) //ON when GameRunning
                    {
                        objGamingMode.DisableAltF4State = (uint)(this.chkDisableAltF4.IsChecked.Value ? 1 : 0);
                        objGamingMode.DisableAltTabState = (uint)(this.chkDisableAltTab.IsChecked.Value ? 1 : 0);
                        objGamingMode.DisableWindowsKeyState = (uint)(this.chkDisableWindowsKey.IsChecked.Value ? 1 : 0);
                        objGamingMode.State = (Contract.GamingModeLib.GamingModeState)(UInt32)2;
                    }
                    else //Toggle OFF
                    {
                        objGamingMode.DisableAltF4State = (uint)(this.chkDisableAltF4.IsChecked.Value ? 1 : 0);
                        objGamingMode.DisableAltTabState = (uint)(this.chkDisableAltTab.IsChecked.Value ? 1 : 0);
                        objGamingMode.DisableWindowsKeyState = (uint)(this.chkDisableWindowsKey.IsChecked.Value ? 1 : 0);
                        // Any index other than 1 or 2 is saved as off.
                        objGamingMode.State = 0;
                    }

                    objGamingMode.Profile = GetSetProfile;

                    // User-driven saves always report isGameRunning as false.
                    UpdateDisableKeys?.Invoke(this.cmbToggleGamingMode.SelectedIndex, this.chkDisableWindowsKey.IsChecked.Value, this.chkDisableAltTab.IsChecked.Value, this.chkDisableAltF4.IsChecked.Value, false);
                    RzLogger.FunctionExecutionTimeLog("RequestToBackend, " + objDevice.Name + ", " + "Gaming Mode" + ", " + "update Backend");
                    objGamingModeControllerClient.Set(objGamingMode);
                }
            }
        }

        private void HelpBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Merges the culture's string dictionary; for example, culture "fr-FR" loads
        /// StringResources.fr-FR.xaml. An empty culture, or any error while loading, leaves the
        /// control with its existing resources.
        /// </summary>
        private void SetLanguageDictionary()
        {
            try
            {
                string currentCulture = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture;
                if (!string.IsNullOrEmpty(currentCulture))
                {
                    // Get the language dictionary
                    string dictionaryFile = @"pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources." + currentCulture + ".xaml";
                    ResourceDictionary langRd = new ResourceDictionary();
                    langRd.Source = new Uri(dictionaryFile, UriKind.Absolute);
                    this.Resources.MergedDictionaries.Add(langRd);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Unlike the Alt handlers, this one does not write its box into the model before saving.
        /// </summary>
        private void chkDisableWindowsKey_Checked(object sender, RoutedEventArgs e)
        {
            updateBackend();
        }
        private void chkDisableAltTab_Checked(object sender, RoutedEventArgs e)
        {
            ((GamingModeModel)DataContext).IsDisableAltTab = (this.chkDisableAltTab.IsChecked.Value ? 1 : 0) != 0;
            updateBackend();
        }

        private void chkDisableAltF4_Checked(object sender, RoutedEventArgs e)
        {
            ((GamingModeModel)DataContext).IsDisableAltF4 = (this.chkDisableAltF4.IsChecked.Value ? 1 : 0) != 0;
            updateBackend();
        }

        /// <summary>
        /// Modes 1 and 2 force the Windows-key box checked; mode 0 clears it and also clears the
        /// model's Alt flags. The Alt checkboxes themselves are left as they are. The Windows-key
        /// box is disabled in every case.
        /// </summary>
        private void cmbToggleGamingMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((GamingModeModel)DataContext).GamingModeState = cmbToggleGamingMode.SelectedIndex;

            if (((GamingModeModel)DataContext).GamingModeState == 1 || ((GamingModeModel)DataContext).GamingModeState == 2)
            {
                this.chkDisableWindowsKey.IsEnabled = false;

                ((GamingModeModel)DataContext).IsDisableWindowsKey = true;
                this.chkDisableWindowsKey.IsChecked = true;
            }
            else
            {
                this.chkDisableWindowsKey.IsEnabled = false;

                ((GamingModeModel)DataContext).IsDisableWindowsKey = false;
                ((GamingModeModel)DataContext).IsDisableAltF4 = false;
                ((GamingModeModel)DataContext).IsDisableAltTab = false;
                this.chkDisableWindowsKey.IsChecked = false;
            }
            updateBackend();
            // Marks the routed SelectionChanged event handled so it stops bubbling to parent
            // elements.
            e.Handled = true;
        }

        /// <summary>
        /// Redraws the selector from the model's state. Only mode 1 checks the Windows-key box;
        /// modes 0 and 2 uncheck it. Both branches clear the model's Alt flags.
        /// </summary>
        public void UpdateUI()
        {
            cmbToggleGamingMode.SelectedIndex = ((GamingModeModel)DataContext).GamingModeState;

            if (((GamingModeModel)DataContext).GamingModeState == 1)
            {
                this.chkDisableWindowsKey.IsEnabled = false;

                ((GamingModeModel)DataContext).IsDisableWindowsKey = true;
                this.chkDisableWindowsKey.IsChecked = true;

                ((GamingModeModel)DataContext).IsDisableAltF4 = false;
                ((GamingModeModel)DataContext).IsDisableAltTab = false;
            }
            else
            {
                this.chkDisableWindowsKey.IsEnabled = false;
                this.chkDisableWindowsKey.IsChecked = false;

                ((GamingModeModel)DataContext).IsDisableWindowsKey = false;
                ((GamingModeModel)DataContext).IsDisableAltF4 = false;
                ((GamingModeModel)DataContext).IsDisableAltTab = false;
            }
        }

        #region Tooltip

        /// <summary>
        /// The tooltip opens on hover and again on mouse-up, so a click also shows it. It is placed
        /// to the left of the help button and closes when the pointer leaves.
        /// </summary>
        private void helpBtn_MouseEnter(object sender, MouseEventArgs e)
        {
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

        #endregion
    }

}
