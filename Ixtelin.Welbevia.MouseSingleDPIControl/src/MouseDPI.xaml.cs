/*
 * Hosts a mouse sensitivity panel that switches between a single-value view and a multi-stage
 * view, both bound to the MouseDPIModel held in DataContext. On load it subscribes to device DPI
 * and stage events. It then reads the current DPI, the limits and the stage table for the active
 * device through the controller clients, writes them into the model, and picks the child view from
 * the saved sensitivity mode. Device events are marshalled onto the UI dispatcher and change the
 * model only when they concern the current device's product ID. The toggle button saves the chosen
 * mode and rebuilds the child view, while the stage-count combo box shows or hides stages and
 * clamps the selected stage.
 */
using Contract.Common;
using Contract.DPILib;
using Contract.DPILimitsLib;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

namespace Ixtelin.Welbevia.MouseSingleDPIControl
{
    /// <summary>
    /// Interaction logic for MouseSingleDPI.xaml
    /// </summary>
    public partial class MouseDPI : UserControl, IComponentConnector
    {
        /// <summary>
        /// Filled from the active profile in OnLoad and handed to every child view this control
        /// creates.
        /// </summary>
        public Profile GetSetProfile { get; set; }
        private DPILimitsControllerClient objLimitClient;
        private DPIControllerClient objDPIClient;
        private DeviceUISettingsClient objDeviceSettingsClient;
        /// <summary>
        /// Last model reference taken from DataContext by SetAndLoadDevice or the toggle handler.
        /// </summary>
        private MouseDPIModel objMouseDPI;
        /// <summary>
        /// Device most recently passed to SetAndLoadDevice; the toggle handler reuses its handle
        /// for limit reads and child views.
        /// </summary>
        private DeviceInfo objDevice;
        private DeviceEventsClient dec;

        public MouseDPI()
        {
            InitializeComponent();
            objLimitClient = new DPILimitsControllerClient();
            objDPIClient = new DPIControllerClient();
            objDeviceSettingsClient = new DeviceUISettingsClient();
            dec = DeviceEventsClient.getInstance();
            objMouseDPI = null;
            // The toggle starts unchecked; SetAndLoadDevice later sets it to match the saved
            // sensitivity mode.
            StagesToggleButton.IsChecked = false;

            this.Loaded += MouseDPI_Loaded;
            this.Unloaded += MouseDPI_Unloaded;
        }

        /// <summary>
        /// Detaching here pairs with the attach in MouseDPI_Loaded, so a control that is unloaded
        /// and loaded again handles each device event once rather than twice.
        /// </summary>
        private void MouseDPI_Unloaded(object sender, RoutedEventArgs e)
        {
            dec.OnDPIStageChanged -= Dec_OnDPIStageChanged;
            dec.OnDPIChanged -= Dec_OnDPIChanged;
            this.DataContextChanged -= MouseDPI_DataContextChanged;
        }
        /// <summary>
        /// Each load attaches the handlers and then reloads the device, so the panel is refreshed
        /// every time it re-enters the visual tree.
        /// </summary>
        private void MouseDPI_Loaded(object sender, RoutedEventArgs e)
        {
            dec.OnDPIStageChanged += Dec_OnDPIStageChanged;
            dec.OnDPIChanged += Dec_OnDPIChanged;
            this.DataContextChanged += MouseDPI_DataContextChanged;
            OnLoad();
        }

        public void OnLoad()
        {
            GetSetProfile = ApplicationSetting._instance.ActiveProfile;
            SetAndLoadDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);
        }
        /// <summary>
        /// Events for other products are dropped before any dispatcher work. The product check is
        /// made again inside the UI call against the current device at that moment.
        /// </summary>
        private void Dec_OnDPIStageChanged(Device d, int activeStageNumber)
        {
            if (d.Product_ID != ApplicationSetting._instance.CurrentDevice.Product_ID)
            {
                return;
            }
            // Invoke runs the update on the UI thread and blocks the event's thread until it
            // finishes, because the bound model and the child view belong to the UI thread.
            Application.Current.Dispatcher.Invoke(delegate
            {
                DeviceInfo currentDevice = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice;

                if (d.Product_ID == currentDevice.Product_ID)
                {
                    MouseDPIModel mouseDPIModel = (MouseDPIModel)base.DataContext;
                    // Stage changes apply only in stage mode. For example, activeStageNumber 3
                    // selects stage 3, copies Stages[3].X and Y into the top-level X and Y, and
                    // refreshes the stage view.
                    if (mouseDPIModel != null && mouseDPIModel.IsStages)
                    {
                        mouseDPIModel.SelectedSensitivityStageNumber = activeStageNumber;
                        mouseDPIModel.X = mouseDPIModel.Stages[activeStageNumber].X;
                        mouseDPIModel.Y = mouseDPIModel.Stages[activeStageNumber].Y;
                        SetStageLocal(activeStageNumber);
                    }
                }
            });
        }

        /// <summary>
        /// A new DPI is written to both the selected stage and the top-level values. For example,
        /// with stage 2 selected and x = y = 800, Stages[2] and X/Y all become 800. With a negative
        /// stage number, only X/Y change.
        /// </summary>
        private void Dec_OnDPIChanged(Device currentDevice, uint x, uint y)
        {
            Application.Current.Dispatcher.Invoke(delegate
            {
                DeviceInfo currentDevice2 = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice;
                MouseDPIModel mouseDPIModel = (MouseDPIModel)base.DataContext;
                if (currentDevice.Product_ID == currentDevice2.Product_ID && mouseDPIModel != null)
                {
                    int selectedSensitivityStageNumber = mouseDPIModel.SelectedSensitivityStageNumber;
                    if (selectedSensitivityStageNumber >= 0)
                    {
                        mouseDPIModel.Stages[selectedSensitivityStageNumber].X = Convert.ToInt32(x);
                        mouseDPIModel.Stages[selectedSensitivityStageNumber].Y = Convert.ToInt32(y);
                    }
                    mouseDPIModel.X = Convert.ToInt32(x);
                    mouseDPIModel.Y = Convert.ToInt32(y);
                }
            });
        }



        /// <summary>
        /// Every new model gets its IsStages flag from the saved sensitivity mode, so the flag
        /// matches the mode before any view reads it.
        /// </summary>
        private void MouseDPI_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (base.DataContext != null)
            {
                ((MouseDPIModel)base.DataContext).IsStages = ApplicationSetting.GetApplicationSettingInstance().SensitivityMode;
            }
        }

        /// <summary>
        /// Loads in a fixed order: DPI, limits, stage mode, stage table, then the child view. Any
        /// exception in that chain is caught and logged with the device name, leaving the panel
        /// partly filled.
        /// </summary>
        public async void SetAndLoadDevice(DeviceInfo objDevice)
        {
            try
            {
                this.objDevice = objDevice;
                // The await resumes on the UI thread. DataContext is therefore read only after the
                // call returns and can be null by then, which ends the load early.
                Contract.DPILib.DPI obj = await objDPIClient.GetByDeviceHandle(this.objDevice.Handle);
                DPI Dpi = obj;
                if (base.DataContext == null)
                {
                    return;
                }
                ((MouseDPIModel)base.DataContext).X = Convert.ToInt32(Dpi.X);
                ((MouseDPIModel)base.DataContext).Y = Convert.ToInt32(Dpi.Y);
                ((MouseDPIModel)base.DataContext).IsXYSensitivity = Convert.ToBoolean(Dpi.Independent);
                objMouseDPI = (MouseDPIModel)base.DataContext;
                DPILimits objDPILimits = new DPILimits();
                // The limits read is synchronous, unlike the awaited DPI read above.
                objDPILimits = objLimitClient.GetByDeviceHandle(this.objDevice.Handle);
                if (base.DataContext == null)
                {
                    return;
                }
                ((MouseDPIModel)base.DataContext).Limit.Maximum = Convert.ToInt32(objDPILimits.Maximum);
                ((MouseDPIModel)base.DataContext).Limit.Minimum = Convert.ToInt32(objDPILimits.Minimum);
                ((MouseDPIModel)base.DataContext).Limit.Steps = Convert.ToInt32(objDPILimits.Step);
                ((MouseDPIModel)base.DataContext).IsStages = ApplicationSetting.GetApplicationSettingInstance().SensitivityMode;
                // Active becomes the selected stage number, and the loop copies the device stages
                // by index. The model's Stages list must hold at least as many entries as the
                // device returns, or the indexing throws into the catch below.
                Contract.DPIStagesLib.DPIStages dPIStages = new DPIStagesControllerClient().GetByDeviceHandle(objDevice.Handle);
                ((MouseDPIModel)base.DataContext).SelectedSensitivityStageNumber = dPIStages.Active;
                for (int i = 0; i <= dPIStages.Stages.Count - 1; i++)
                {
                    ((MouseDPIModel)base.DataContext).Stages[i].X = Convert.ToInt32(dPIStages.Stages[i].X);
                    ((MouseDPIModel)base.DataContext).Stages[i].Y = Convert.ToInt32(dPIStages.Stages[i].Y);
                    ((MouseDPIModel)base.DataContext).Stages[i].IsXYSensitivity = dPIStages.Stages[i].Independent;
                    ((MouseDPIModel)base.DataContext).Stages[i].IsActive = dPIStages.Stages[i].Active;
                }
                // The saved mode decides which child view replaces ControlContent. Only the stage
                // view gets a reference back to this control.
                if (((MouseDPIModel)base.DataContext).IsStages)
                {
                    Ixtelin.Welbevia.MouseSingleDPIControl.DPIStages dPIStages2 = new DPIStages();
                    dPIStages2.MouseDPIPare = this;
                    dPIStages2.GetSetDevice = this.objDevice;
                    dPIStages2.GetSetProfile = GetSetProfile;
                    dPIStages2.HorizontalAlignment = HorizontalAlignment.Stretch;
                    dPIStages2.VerticalAlignment = VerticalAlignment.Stretch;
                    ControlContent.Content = dPIStages2;
                    dPIStages2.DataContext = base.DataContext;
                    objMouseDPI = (MouseDPIModel)base.DataContext;
                    dPIStages2.DataContext = base.DataContext;
                    StagesToggleButton.IsChecked = true;
                    txtStagesLabel.Visibility = Visibility.Visible;
                    cmbStages.Visibility = Visibility.Visible;
                }
                else
                {
                    SingleWithoutStages singleWithoutStages = new SingleWithoutStages();
                    singleWithoutStages.GetSetDevice = this.objDevice;
                    singleWithoutStages.GetSetProfile = GetSetProfile;
                    singleWithoutStages.HorizontalAlignment = HorizontalAlignment.Stretch;
                    singleWithoutStages.VerticalAlignment = VerticalAlignment.Stretch;
                    ControlContent.Content = singleWithoutStages;
                    singleWithoutStages.DataContext = base.DataContext;
                    // The single view forces the toggle off. The stage branch sets the toggle on.
                    StagesToggleButton.IsChecked = false;
                    txtStagesLabel.Visibility = Visibility.Hidden;
                    cmbStages.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        private void HelpBtn_Click(object sender, RoutedEventArgs e)
        {
        }



        /// <summary>
        /// Sets IsAnimation on the model, then saves the new mode through SensitivityMode and
        /// UpdateSetting, and only then swaps the child view. The saved mode is what later loads
        /// and DataContext changes read back.
        /// </summary>
        private async void StagesToggleButton_Click(object sender, RoutedEventArgs e)
        {
            ((MouseDPIModel)base.DataContext).IsAnimation = true;
            ApplicationSetting.GetApplicationSettingInstance().SensitivityMode = Convert.ToBoolean(StagesToggleButton.IsChecked);
            UtilityFunctions.UpdateSetting();

            // A stored maximum of exactly 1000 makes the handler re-read the device limits and
            // overwrite the maximum, minimum and step.
            if (((MouseDPIModel)base.DataContext).Limit.Maximum == 1000)
            {
                DPILimits Dpi_Limits = new DPILimits();
                Dpi_Limits = objLimitClient.GetByDeviceHandle(objDevice.Handle);
                ((MouseDPIModel)base.DataContext).Limit.Maximum = Convert.ToInt32(Dpi_Limits.Maximum);
                ((MouseDPIModel)base.DataContext).Limit.Minimum = Convert.ToInt32(Dpi_Limits.Minimum);
                ((MouseDPIModel)base.DataContext).Limit.Steps = Convert.ToInt32(Dpi_Limits.Step);
            }
            // Both branches give the new view the same model, so values survive switching modes.
            // Only the stage view shows the stage label and combo box.
            if (!Convert.ToBoolean(StagesToggleButton.IsChecked))
            {
                SingleWithoutStages singleWithoutStages = new SingleWithoutStages();
                singleWithoutStages.GetSetDevice = objDevice;
                singleWithoutStages.GetSetProfile = GetSetProfile;
                singleWithoutStages.HorizontalAlignment = HorizontalAlignment.Stretch;
                singleWithoutStages.DataContext = base.DataContext;
                singleWithoutStages.VerticalAlignment = VerticalAlignment.Stretch;
                ControlContent.Content = singleWithoutStages;
                objMouseDPI = (MouseDPIModel)base.DataContext;
                txtStagesLabel.Visibility = Visibility.Hidden;
                cmbStages.Visibility = Visibility.Hidden;
            }
            else
            {
                DPIStages dPIStages = new DPIStages();
                dPIStages.MouseDPIPare = this;
                dPIStages.GetSetDevice = objDevice;
                dPIStages.GetSetProfile = GetSetProfile;
                dPIStages.HorizontalAlignment = HorizontalAlignment.Stretch;
                dPIStages.VerticalAlignment = VerticalAlignment.Stretch;
                ControlContent.Content = dPIStages;
                dPIStages.DataContext = base.DataContext;
                dPIStages.DataContextChanged += ObjDPIStages_DataContextChanged;
                objMouseDPI = (MouseDPIModel)base.DataContext;
                txtStagesLabel.Visibility = Visibility.Visible;
                cmbStages.Visibility = Visibility.Visible;
            }
        }

        private void ObjDPIStages_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// The chosen item's text gives the stage count. For example, with 3 chosen and 5 stages,
        /// stages 0–2 become visible and active while 3–4 are collapsed and inactive. The cast
        /// assumes the stage view is the current content.
        /// </summary>
        private void cmbStages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ControlContent.Content != null && cmbStages.SelectedItem != null)
            {
                int num = Convert.ToInt32((cmbStages.SelectedItem as ComboBoxItem).Content);
                for (int i = 0; i <= num - 1; i++)
                {
                    ((MouseDPIModel)((DPIStages)ControlContent.Content).DataContext).Stages[i].IsVisible = Visibility.Visible;
                    ((MouseDPIModel)((DPIStages)ControlContent.Content).DataContext).Stages[i].IsActive = true;
                }
                for (int i = num; i <= ((MouseDPIModel)((DPIStages)ControlContent.Content).DataContext).Stages.Count - 1; i++)
                {
                    ((MouseDPIModel)((DPIStages)ControlContent.Content).DataContext).Stages[i].IsVisible = Visibility.Collapsed;
                    ((MouseDPIModel)((DPIStages)ControlContent.Content).DataContext).Stages[i].IsActive = false;
                }
                int selectedSensitivityStageNumber = ((MouseDPIModel)((DPIStages)ControlContent.Content).DataContext).SelectedSensitivityStageNumber;
                // A negative selected stage returns before SetNoOFStagesValue and before e.Handled
                // is set.
                if (selectedSensitivityStageNumber < 0)
                {
                    return;
                }
                // Clamps the selection into the visible range. For example, stage 4 with 3 stages
                // becomes stage 2.
                if (selectedSensitivityStageNumber > num - 1)
                {
                    selectedSensitivityStageNumber = num - 1;
                }
                ((DPIStages)ControlContent.Content).SetStage(selectedSensitivityStageNumber);
                // The selected index plus 2 is passed as the count, so index 0 sends 2.
                SetNoOFStagesValue(cmbStages.SelectedIndex + 2);
            }
            // Marking the routed event handled keeps this SelectionChanged from bubbling to
            // ancestor elements.
            e.Handled = true;
        }



        /// <summary>
        /// Moves the stage view to the given stage and refreshes its colours. Any exception,
        /// including a failed cast when the single view is shown, is logged rather than thrown.
        /// </summary>
        public void SetStageLocal(int stageNumber)
        {
            try
            {
                if (ControlContent.Content != null)
                {
                    ((DPIStages)ControlContent.Content).SetStage(stageNumber);
                    ((DPIStages)ControlContent.Content).SetColorOnSelectionChange();
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("Function SetStageLocal" + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Items are matched by the text of their content. SelectedValue is assigned only when the
        /// current item's text differs, and any item whose text matches is then marked selected.
        /// When this actually changes the selection, SelectionChanged can fire again. The model's
        /// NumberOfStages is updated last in every case.
        /// </summary>
        public void SetNoOFStagesValue(int numberOfStages)
        {
            ComboBoxItem selectedItem = cmbStages.SelectedItem as ComboBoxItem;
            if (selectedItem == null || selectedItem.Content.ToString() != numberOfStages.ToString())
            {
                cmbStages.SelectedValue = numberOfStages;
            }
            foreach (object item in cmbStages.Items)
            {
                if (((ComboBoxItem)item).Content.ToString() == numberOfStages.ToString())
                {
                    ((ComboBoxItem)item).IsSelected = true;
                }
            }
            ((MouseDPIModel)base.DataContext).NumberOfStages = numberOfStages;
        }

        public void SetControlsPosition(bool isChecked)
        {
        }

        /// <summary>
        /// Hovering over the help button opens its tooltip to the right of the button; a mouse-up
        /// opens it the same way, and leaving the button closes it.
        /// </summary>
        private void helpBtn_MouseEnter(object sender, MouseEventArgs e)
        {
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
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = PlacementMode.Right;
        }

        private void Slider_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
        }
    }
}
