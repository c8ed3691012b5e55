/*
 * A WPF user control that shows a device's polling rate and lets the user change it. OnLoad takes
 * the active profile and current device, then SetAndLoadDevice fetches the advanced rate and the
 * device instance, plus the basic rate in basic mode. UpdateDataContext then pushes the allowed
 * rates and the current value into the SensitivityPollingRateModel DataContext and the PollingRate
 * combo box. When the user picks a different rate, the selection handler sends a record holding
 * the device, value and profile through the polling rate client, then mirrors it into the model.
 * Load and selection exceptions are logged with the device name, not rethrown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Contract.Common;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Model;
using System.Threading.Tasks;
using Feature.Basic.PollingRate;
using Ixtelin.Welbevia.Logging;

using System;
using System.Windows.Input;
using System.Windows.Controls;
using Feature.Basic.PollingRate;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Model;

namespace Ixtelin.Welbevia.SensitivityPollingControl
{
    /// <summary>
    /// Interaction logic for PollingPanel.xaml
    /// </summary>
    public partial class PollingPanel : UserControl
    {
        #region "Parameters"
        /// <summary>
        /// Set from application settings in the constructor and replaced on each SetAndLoadDevice
        /// call; supplies log text and the Device of each rate sent.
        /// </summary>
        private DeviceInfo objDevice;

        /// <summary>
        /// Filled only in basic mode; while null, UpdateDataContext skips its basic-mode branch.
        /// </summary>
        private BasicPollingRate pollingRateGetter;
        /// <summary>
        /// The selection handler sends nothing while this is null, so picks made before a
        /// successful load are ignored.
        /// </summary>
        private Contract.PollingRateLib.PollingRate objAdvancedPollingRate;
        /// <summary>
        /// Supplies PollingRateList, the rates offered in the combo box.
        /// </summary>
        private DeviceInstance deviceInstance;

        private PollingRateControllerClient pollingRateClient;
        private BasicPollingRateControllerClient basicPollingRateClient;

        #endregion

        /// <summary>
        /// Attached as the Profile of every rate sent from the combo box; OnLoad sets it from the
        /// active profile.
        /// </summary>
        public Contract.Common.Profile GetSetProfile { set; get; }

        public PollingPanel()
        {
            this.InitializeComponent();
            this.objDevice = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice;

            // Both clients are created once and reused for every load and every selection.
            pollingRateClient = new PollingRateControllerClient();
            basicPollingRateClient = new BasicPollingRateControllerClient();
            
        }

        private async void PollingPanel_Loaded(object sender, RoutedEventArgs e)
        {
           
        }

        /// <summary>
        /// The profile is read before the device loads, so any selection made after loading carries
        /// it.
        /// </summary>
        public async Task OnLoad()
        {
            this.GetSetProfile = ApplicationSetting._instance.ActiveProfile;

            await SetAndLoadDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);
            
        }


        public async Task SetAndLoadDevice(DeviceInfo objDevice)
        {
            try
            {
                // Clearing both cached rates means a failed fetch below leaves the advanced rate
                // null, and the selection handler then sends nothing for this device.
                this.pollingRateGetter = null;
                this.objAdvancedPollingRate = null;
                this.objDevice = objDevice;

                RzLogger.WriteLogs("RequestToBackend" + ", " + objDevice.Name + ", PollingControl, SetAndLoadDevice");
                RzLogger.FunctionExecutionTimeLog("RequestToBackend" + ", " + objDevice.Name + ", PollingControl, SetAndLoadDevice");

                if (this.objAdvancedPollingRate == null)
                {
                    this.objAdvancedPollingRate = await this.pollingRateClient.GetByDeviceHandle(objDevice.Handle);

                    deviceInstance = DeviceHelper.GetDeviceInstance(UtilityFunctions.ConvertDevice(objDevice));
                }

                // In basic mode the rate shown comes from the basic polling rate service.
                if (ApplicationSetting.GetApplicationSettingInstance().IsBasicMode)
                {
                    this.pollingRateGetter = await this.basicPollingRateClient.GetByDeviceHandle(objDevice.Handle);
                }

                // Reached only if every await above succeeds; any exception skips it and is logged
                // with the device name.
                UpdateDataContext();
            }
            catch (Exception e)
            {
                RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine
                                + "Exception: " + Environment.NewLine + e.ToString());
            }
        }

        private void UpdateDataContext()
        {
            // An empty list leaves DummyList unchanged. Invoke is synchronous, so the items exist
            // before SelectedItem is set below.
            if (deviceInstance.PollingRateList.Count > 0)
            {

                this.Dispatcher.Invoke(new Action(() =>
                {
                    ((SensitivityPollingRateModel)this.DataContext).DummyList = new System.Collections.ObjectModel.ObservableCollection<uint>(deviceInstance.PollingRateList);
                }));
            }

            // Basic mode writes the model and selection at once. Advanced mode queues them with
            // InvokeAsync, so they may land after the single-item check below has run.
            if (ApplicationSetting.GetApplicationSettingInstance().IsBasicMode)
            {
                if (pollingRateGetter != null)
                {
                    ((SensitivityPollingRateModel)this.DataContext).PollingFrequency = pollingRateGetter.Value;
                    PollingRate.SelectedItem = pollingRateGetter.Value;
                }
            }
            else
            {
                this.Dispatcher.InvokeAsync(new Action(() =>
                {
                    if (objAdvancedPollingRate != null && this.DataContext != null)
                    {
                        ((SensitivityPollingRateModel)this.DataContext).PollingFrequency = this.objAdvancedPollingRate.Value;
                        PollingRate.SelectedItem = this.objAdvancedPollingRate.Value;
                    }
                }));
            }

            // With exactly one rate, for example a list of {1000}, index 0 is selected so the box
            // is not left empty.
            if (this.PollingRate.Items.Count == 1)
            {
                this.PollingRate.SelectedIndex = 0;
            }
        }

        #region "Control Events"

        /// <summary>
        /// Fires for user picks and also for the SelectedItem writes in UpdateDataContext. Those
        /// writes set PollingFrequency first, so the comparison below sees equal values and nothing
        /// is sent back.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (e.AddedItems != e.RemovedItems)
                {
                        if (objAdvancedPollingRate != null && this.DataContext != null)
                        {
                            // Example: the model holds 500 and the user picks 1000; they differ,
                            // so 1000 is sent and stored. A later event carrying 1000 then does
                            // nothing.
                            if (((SensitivityPollingRateModel)this.DataContext).PollingFrequency != Convert.ToUInt16(((ComboBox)sender).SelectedItem))
                            {
                                Contract.PollingRateLib.PollingRate pollingRate = new Contract.PollingRateLib.PollingRate();
                                pollingRate.Device = objDevice;
                                pollingRate.Value = Convert.ToUInt16(((ComboBox)sender).SelectedItem);
                                pollingRate.Profile = GetSetProfile;

                                RzLogger.WriteLogs("RequestToBackend" + ", " + objDevice.Name + ", PollingControl, ComboBox_SelectionChanged");
                                RzLogger.FunctionExecutionTimeLog("RequestToBackend" + ", " + objDevice.Name + ", PollingControl, ComboBox_SelectionChanged");
                                // The model and the selection are updated right after the request
                                // is issued, without waiting for a reply.
                                pollingRateClient.Set(pollingRate);

                                ((SensitivityPollingRateModel)this.DataContext).PollingFrequency = Convert.ToUInt16(((ComboBox)sender).SelectedItem);
                                PollingRate.SelectedItem = ((ComboBox)sender).SelectedItem;
                            }
                        }
                }

                // Marking the event handled stops it from bubbling to enclosing selectors.
                e.Handled = true;
            }
            catch (Exception err)
            {
                RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine
                                 + "Exception: " + Environment.NewLine + err.ToString());
            }
        }

        private void HelpBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        private void SetLanguageDictionary()
        {
            try
            {
                string sCurrentCulture = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture;
                if (!string.IsNullOrEmpty(sCurrentCulture))
                {
                    // Builds a pack URI for a culture-specific string dictionary; for example,
                    // culture "en-US" gives ...Strings/StringResources.en-US.xaml. Load failures
                    // are swallowed by the empty catch.
                    string dir = "pack://application:,,,/" + "Ixtelin.Welbevia.CommonResources" + ";component/" + "Strings/" + "StringResources" + "." + sCurrentCulture + ".xaml";
                    ResourceDictionary objDictionary = new ResourceDictionary();
                    objDictionary.Source = new System.Uri(dir, UriKind.Absolute);
                    this.Resources.MergedDictionaries.Add(objDictionary);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The tooltip is placed to the right of the help button each time it opens, on hover and
        /// on mouse-up.
        /// </summary>
        private void helpBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
        }

        private void helpBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            // Closing on leave pairs with the hover open above.
            HelpBtnTooltip.IsOpen = false;
        }

        private void helpBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
        }
    }
}
