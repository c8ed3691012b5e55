/*
 * Lets the user view and set a mouse's X and Y sensitivity through two sliders and two text boxes,
 * and keeps them in step with a MouseDPIModel data context, the device service and device events.
 * Each committed user edit ends in a direct call to WithoutStages_PropertyChanged with a null
 * sender. That call snaps values to the model's step, writes a DPI record through objDPIClient
 * and, when GetSetDevice is set, copies the values into the active stage through SetStagesDPI.
 * Device events arrive through the DeviceEventsClient singleton and are marshalled onto the UI
 * thread, where they update the model and controls without writing back. The flags isDragging,
 * isLoading and isLoadFromKeyMapping decide which of these paths run.
 */
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.ComponentModel;
using System.Text.RegularExpressions;
using Ixtelin.Welbevia.Model;
using Contract.DPIStagesLib;
using Contract.DPILib;
using Contract.Common;

namespace Ixtelin.Welbevia.MouseDPIControl
{
    /// <summary>
    /// Interaction logic for WithoutStages.xaml
    /// </summary>
    public partial class WithoutStages : UserControl
    {
        /// <summary>
        /// Reads the current sensitivity for a device handle, awaited when the data context
        /// changes. It also writes a DPI record whenever the user changes X, Y or the
        /// independent-axis setting.
        /// </summary>
        private DPIControllerClient objDPIClient;
        /// <summary>
        /// Reads and saves the stage list of GetSetDevice; SetStagesDPI uses it to copy edited
        /// values into the active stage.
        /// </summary>
        private DPIStagesControllerClient objStagesClient;
        /// <summary>
        /// Device placed in every DPI record sent to objDPIClient; when it is null, the
        /// RaiseDpiEvent call and the stage update after a write are skipped.
        /// </summary>
        public Ixtelin.Welbevia.Common.DeviceInfo GetSetDevice { get; set; }
        /// <summary>
        /// Profile attached to every DPI and stage record this control saves.
        /// </summary>
        public Profile GetSetProfile { get; set; }
        /// <summary>
        /// Shared event source obtained once in the constructor; both device handlers are attached
        /// to it there.
        /// </summary>
        private Ixtelin.Welbevia.Common.DeviceEventsClient dec;

        public WithoutStages()
        {
            InitializeComponent();
            isDragging = false;
            this.isLoadFromKeyMapping = false;
            // isLoading stays true until the Loaded event, so YTickSlider_ValueChanged can hold
            // back Y values that change during start-up.
            this.isLoading = true;
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(WithoutStages_DataContextChanged);
            this.Loaded += new RoutedEventHandler(WithoutStages_Loaded);
            dec = Ixtelin.Welbevia.Common.DeviceEventsClient.getInstance();
            dec.OnDPIChanged += new Ixtelin.Welbevia.Common.DeviceEventsClient.OnDPIChangeEvent(Dec_OnDPIChanged);
            dec.OnDPIStageChanged += new Ixtelin.Welbevia.Common.DeviceEventsClient.OnDPIStageChangeEvent(ObjDeviceEventClient_OnDPIStageChanged);
            objStagesClient = new DPIStagesControllerClient();
            objDPIClient = new DPIControllerClient();
            // Accepts an optional leading minus followed by digits. PreviewTextInput and Pasting
            // test text against it, so "-12" passes here even though the LostFocus and KeyUp
            // checks accept plain digits only.
            _numMatch = new Regex(@"^-?\d+$");
            // IsChecked comes from markup at this point, and a null value converts to false. The Y
            // label, Y box and X label columns therefore start at zero width unless the box is
            // checked in markup; isXY_Checked widens them later.
            if (!Convert.ToBoolean(isXY.IsChecked))
            {
                this.ColYLabel.Width = new GridLength(0);
                this.ColYTextBox.Width = new GridLength(0);
                this.ColXLabel.Width = new GridLength(0);
            }
        }

        /// <summary>
        /// Shows the X and Y of a stage the device reports as active. Events for any product other
        /// than the current device are dropped before dispatch, and the rest run synchronously on
        /// the UI thread, where the controls live. activeStageNumber must be a valid index into the
        /// model's Stages. Example: stage 2 holding X 800 and Y 1200 selects stage 2, moves both
        /// sliders to those values and shows "800" and "1200" in the boxes.
        /// </summary>
        private void ObjDeviceEventClient_OnDPIStageChanged(Device d, int activeStageNumber)
        {
            int GetYValue = 0;
            int GetXValue = 0;
            // The current device comes from the application-wide settings, not from GetSetDevice.
            if (d.Product_ID != ApplicationSetting._instance.CurrentDevice.Product_ID)
            {
                return;
            }
            Application.Current.Dispatcher.Invoke(() =>
            {
                // While the control is fed from key mapping, device stage changes are ignored
                // entirely.
                if (!this.isLoadFromKeyMapping)
                {
                    DeviceInfo device = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice;
                    if (d.Product_ID == device.Product_ID)
                    {
                        MouseDPIModel objDpiModelParam = this.DataContext as MouseDPIModel;
                        objDpiModelParam.SelectedSensitivityStageNumber = activeStageNumber;
                        objDpiModelParam.X = objDpiModelParam.Stages[activeStageNumber].X;
                        objDpiModelParam.Y = objDpiModelParam.Stages[activeStageNumber].Y;
                        GetXValue = objDpiModelParam.Stages[activeStageNumber].X;
                        GetYValue = objDpiModelParam.Stages[activeStageNumber].Y;
                        // Model X is assigned before the slider, so when
                        // singleTickSlider_ValueChanged fires it finds no difference and sends
                        // nothing back to the device. The Y line below behaves the same way.
                        singleTickSlider.Value = ((MouseDPIModel)this.DataContext).X = objDpiModelParam.X;
                        YTickSlider.Value = ((MouseDPIModel)this.DataContext).Y = objDpiModelParam.Y;
                        DPIBoxX.Text = objDpiModelParam.X.ToString();
                        DPIBoxY.Text = objDpiModelParam.Y.ToString();
                    }
                }
            });
        }

        /// <summary>
        /// Shows a sensitivity change reported by the device and stores it in the currently
        /// selected stage, if any.
        /// </summary>
        private void Dec_OnDPIChanged(Device currentDevice, uint x, uint y)
        {
            // Unlike the stage handler, the product check happens inside the dispatched work, so
            // every event is marshalled to the UI thread first.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (!this.isLoadFromKeyMapping)
                {
                    DeviceInfo device = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice;
                    MouseDPIModel objDpiModelParam = this.DataContext as MouseDPIModel;
                    if (currentDevice.Product_ID == device.Product_ID)
                    {
                        // A negative selection means no stage is selected; then only the live X
                        // and Y change. Example: the device reports 1600 by 1600 with stage 1
                        // selected, so Stages[1] becomes 1600 by 1600 along with the model and the
                        // controls.
                        int activeStageNumber = objDpiModelParam.SelectedSensitivityStageNumber;
                        if (activeStageNumber >= 0)
                        {
                            objDpiModelParam.Stages[activeStageNumber].X = Convert.ToInt32(x);
                            objDpiModelParam.Stages[activeStageNumber].Y = Convert.ToInt32(y);
                        }
                        objDpiModelParam.X = Convert.ToInt32(x);
                        objDpiModelParam.Y = Convert.ToInt32(y);
                        // As in the stage handler, the model is updated before the sliders, so
                        // their ValueChanged handlers see no change to send.
                        singleTickSlider.Value = ((MouseDPIModel)this.DataContext).X;
                        YTickSlider.Value = ((MouseDPIModel)this.DataContext).Y;
                        DPIBoxX.Text = ((MouseDPIModel)this.DataContext).X.ToString();
                        DPIBoxY.Text = ((MouseDPIModel)this.DataContext).Y.ToString();
                    }
                }
            });
        }

        /// <summary>
        /// Ends the start-up period; from now on YTickSlider_ValueChanged sends differing Y values
        /// to the device instead of holding them back.
        /// </summary>
        private void WithoutStages_Loaded(object sender, RoutedEventArgs e)
        {
            this.isLoading = false;
        }

        /// <summary>
        /// Runs on each new data context. It subscribes to the model's PropertyChanged and, unless
        /// the control is driven by key mapping, loads the current sensitivity from the service. It
        /// then copies the values, slider ranges and tick spacing from the model into the controls.
        /// Everything after the await runs only once the fetch completes.
        /// </summary>
        private async void WithoutStages_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Removing before adding leaves exactly one subscription when the same model is
            // assigned again. Any context other than a MouseDPIModel makes the casts below throw.
            if (this.DataContext != null)
            {
                ((MouseDPIModel)this.DataContext).PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(WithoutStages_PropertyChanged);
                ((MouseDPIModel)this.DataContext).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(WithoutStages_PropertyChanged);
                if (!this.isLoadFromKeyMapping)
                {
                    // The handle comes from the application-wide current device, not from
                    // GetSetDevice. A null result is only logged, and the model keeps whatever X
                    // and Y it already had.
                    DPI api = await objDPIClient.GetByDeviceHandle(ApplicationSetting._instance.CurrentDevice.Handle);
                    if (api != null)
                    {
                        ((MouseDPIModel)this.DataContext).X = Convert.ToInt32(api.X);
                        ((MouseDPIModel)this.DataContext).Y = Convert.ToInt32(api.Y);
                    }
                    else
                    {
                        RzLogger.WriteLogs("GetByDeviceHandle return null");
                    }
                }
                singleTickSlider.Value = ((MouseDPIModel)this.DataContext).X;
                YTickSlider.Value = ((MouseDPIModel)this.DataContext).Y;
                // Assigning IsChecked raises the box's Checked or Unchecked event only when the
                // value actually changes, and those handlers send a DPI record.
                isXY.IsChecked = ((MouseDPIModel)this.DataContext).IsXYSensitivity;
                if (((MouseDPIModel)this.DataContext).IsXYSensitivity)
                {
                    ((MouseDPIModel)this.DataContext).ThumbText = "X";
                }
                else
                {
                    ((MouseDPIModel)this.DataContext).ThumbText = string.Empty;
                }
                // Minimum, Maximum and Steps come from the model's Limit, the same values that
                // calulateChangedValue and the text-box checks clamp and round against.
                singleTickSlider.Maximum = ((MouseDPIModel)this.DataContext).Limit.Maximum;
                singleTickSlider.Minimum = ((MouseDPIModel)this.DataContext).Limit.Minimum;
                singleTickSlider.TickFrequency = ((MouseDPIModel)this.DataContext).Limit.Steps;
                YTickSlider.Maximum = ((MouseDPIModel)this.DataContext).Limit.Maximum;
                YTickSlider.Minimum = ((MouseDPIModel)this.DataContext).Limit.Minimum;
                YTickSlider.TickFrequency = ((MouseDPIModel)this.DataContext).Limit.Steps;
                DPIBoxX.Text = ((MouseDPIModel)this.DataContext).X.ToString();
                DPIBoxY.Text = ((MouseDPIModel)this.DataContext).Y.ToString();
                isXY.IsChecked = ((MouseDPIModel)this.DataContext).IsXYSensitivity;
            }
        }

        /// <summary>
        /// Central write path. It acts only when sender is null, which is how this control's own
        /// handlers call it; a call with a non-null sender does nothing. For X and IsXYSensitivity,
        /// both axes are snapped to the step. When the axes are not independent, the device gets X
        /// on both axes and model Y is set to X. Afterwards, if GetSetDevice is set, it raises the
        /// DPI event and updates the active stage.
        /// </summary>
        private void WithoutStages_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender == null && this.DataContext != null)
            {
                if (e.PropertyName == "IsXYSensitivity")
                {
                    Contract.DPILib.DPI obj = new Contract.DPILib.DPI();
                    obj.Device = GetSetDevice;
                    double xValue = ((MouseDPIModel)this.DataContext).X;
                    // Example with Steps 50: X 1230 becomes ceiling(24.6) × 50 = 1250, while a
                    // value already on a multiple, such as 1250, stays the same.
                    xValue = calulateChangedValue(xValue);
                    ((MouseDPIModel)this.DataContext).X = Convert.ToInt32(xValue);
                    double yValue = ((MouseDPIModel)this.DataContext).Y;
                    yValue = calulateChangedValue(yValue);
                    ((MouseDPIModel)this.DataContext).Y = Convert.ToInt32(yValue);
                    // Linked axes: the record carries X twice, so with X 1250 and model Y 900 the
                    // device gets 1250 by 1250 and model Y is overwritten to 1250.
                    if (((MouseDPIModel)this.DataContext).IsXYSensitivity == false)
                    {
                        obj.X = Convert.ToUInt32(((MouseDPIModel)this.DataContext).X);
                        obj.Y = Convert.ToUInt32(((MouseDPIModel)this.DataContext).X);
                        ((MouseDPIModel)this.DataContext).Y = ((MouseDPIModel)this.DataContext).X;
                    }
                    else
                    {
                        obj.X = Convert.ToUInt32(((MouseDPIModel)this.DataContext).X);
                        obj.Y = Convert.ToUInt32(((MouseDPIModel)this.DataContext).Y);
                    }
                    obj.Independent = Convert.ToBoolean(((MouseDPIModel)this.DataContext).IsXYSensitivity);
                    obj.Profile = GetSetProfile;
                    // The result of Set is neither awaited nor inspected, so the stage update
                    // below runs straight away.
                    objDPIClient.Set(obj);
                }
                else if (e.PropertyName == "X")//change for xTickbox or slides
                {
                    Contract.DPILib.DPI obj = new Contract.DPILib.DPI();
                    obj.Device = GetSetDevice;
                    double xValue = ((MouseDPIModel)this.DataContext).X;
                    xValue = calulateChangedValue(xValue);
                    ((MouseDPIModel)this.DataContext).X = Convert.ToInt32(xValue);
                    double yValue = ((MouseDPIModel)this.DataContext).Y;
                    yValue = calulateChangedValue(yValue);
                    ((MouseDPIModel)this.DataContext).Y = Convert.ToInt32(yValue);
                    if (((MouseDPIModel)this.DataContext).IsXYSensitivity == false)
                    {
                        obj.X = Convert.ToUInt32(((MouseDPIModel)this.DataContext).X);
                        obj.Y = Convert.ToUInt32(((MouseDPIModel)this.DataContext).X);
                        ((MouseDPIModel)this.DataContext).Y = ((MouseDPIModel)this.DataContext).X;
                    }
                    else
                    {
                        obj.X = Convert.ToUInt32(((MouseDPIModel)this.DataContext).X);
                        obj.Y = Convert.ToUInt32(((MouseDPIModel)this.DataContext).Y);
                    }
                    obj.Independent = Convert.ToBoolean(((MouseDPIModel)this.DataContext).IsXYSensitivity);
                    obj.Profile = GetSetProfile;
                    objDPIClient.Set(obj);
                }
                else if(e.PropertyName == "Y")
                {
                    Contract.DPILib.DPI obj = new Contract.DPILib.DPI();
                    obj.Device = GetSetDevice;
                    double yValue = ((MouseDPIModel)this.DataContext).Y;
                    yValue = calulateChangedValue(yValue);
                    ((MouseDPIModel)this.DataContext).Y = Convert.ToInt32(yValue);
                    yValue = ((MouseDPIModel)this.DataContext).Y;
                    yValue = calulateChangedValue(yValue);
                    ((MouseDPIModel)this.DataContext).Y = Convert.ToInt32(yValue);
                    // X and Y are sent as they stand here, without copying X into Y, whatever
                    // IsXYSensitivity holds.
                    obj.X = Convert.ToUInt32(((MouseDPIModel)this.DataContext).X);
                    obj.Y = Convert.ToUInt32(((MouseDPIModel)this.DataContext).Y);
                    obj.Independent = Convert.ToBoolean(((MouseDPIModel)this.DataContext).IsXYSensitivity);
                    obj.Profile = GetSetProfile;
                    objDPIClient.Set(obj);
                }
                // Runs for every null-sender call that gets this far, after the DPI record has
                // been sent.
                if (GetSetDevice != null)
                {
                    UtilityFunctions.RaiseDpiEvent();
                    SetStagesDPI();
                }
            }
        }
        /// <summary>
        /// Copies the model's current X, Y and independence into the stage the service marks as
        /// active, then saves the whole stage list with GetSetProfile. An Active of -1 means no
        /// stage is active and nothing is written; otherwise Active must index Stages. GetSetDevice
        /// must be non-null, which its one caller here checks.
        /// </summary>
        private void SetStagesDPI()
        {
            Contract.DPIStagesLib.DPIStages objStages = objStagesClient.GetByDeviceHandle(GetSetDevice.Handle);
            if (objStages.Active != -1)
            {
                objStages.Profile = GetSetProfile;
                objStages.Stages[objStages.Active].X = Convert.ToUInt32(((MouseDPIModel)this.DataContext).X);
                objStages.Stages[objStages.Active].Y = Convert.ToUInt32(((MouseDPIModel)this.DataContext).Y);
                objStages.Stages[objStages.Active].Independent = Convert.ToBoolean(((MouseDPIModel)this.DataContext).IsXYSensitivity);
                objStagesClient.Set(objStages);
            }

        }

        /// <summary>
        /// Switches to separate X and Y: it shows the Y slider, labels the X thumb, hides the min
        /// and max labels in the X slider's template, sends the new mode and widens the Y columns.
        /// </summary>
        private void isXY_Checked(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null)
            {
                ((MouseDPIModel)this.DataContext).ThumbText = "X";
                YTickSlider.Visibility = Visibility.Visible;
                // This is read before IsXYSensitivity is set to true below. When coming from
                // linked mode, the Y box and slider therefore start from the X value rather than
                // an older Y.
                if (!((MouseDPIModel)this.DataContext).IsXYSensitivity)
                {
                    DPIBoxY.Text = DPIBoxX.Text;
                    YTickSlider.Value = singleTickSlider.Value;
                }
                ((MouseDPIModel)this.DataContext).IsXYSensitivity = true;
            }
            // FindName returns null when the applied template has no part with that name, hence
            // the null checks before use.
            TextBlock endvalue = ((TextBlock)singleTickSlider.Template.FindName("lblMin", singleTickSlider));
            TextBlock xtra = ((TextBlock)singleTickSlider.Template.FindName("lblMax", singleTickSlider));
            if (endvalue != null)
                endvalue.Visibility = Visibility.Collapsed;
            if (xtra != null)
                xtra.Visibility = Visibility.Collapsed;
            // A null sender is what makes WithoutStages_PropertyChanged act, so the mode change
            // reaches the device here.
            WithoutStages_PropertyChanged(null, new PropertyChangedEventArgs("IsXYSensitivity"));
          
            // Restores the Y label, Y box and X label columns that the constructor and
            // isXY_Unchecked collapse to zero.
            this.ColYLabel.Width = new GridLength(30);
            this.ColYTextBox.Width = new GridLength(80);
            this.ColXLabel.Width = new GridLength(20);
        }

        /// <summary>
        /// Returns to linked axes: it hides the Y slider, moves it to the X value, shows the min
        /// and max labels again and sends a record in which Y equals X. Example: X 1250 with Y 900
        /// goes out as 1250 by 1250.
        /// </summary>
        private void isXY_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null)
            {
                ((MouseDPIModel)this.DataContext).ThumbText = "";
                YTickSlider.Visibility = Visibility.Collapsed;
                ((MouseDPIModel)this.DataContext).IsXYSensitivity = false;
                // Moving the Y slider to X can run YTickSlider_ValueChanged, which makes model Y
                // equal X and sends it. The explicit call below sends the linked record in either
                // case.
                YTickSlider.Value = ((MouseDPIModel)this.DataContext).X;
            }
            TextBlock endvalue = ((TextBlock)singleTickSlider.Template.FindName("lblMin", singleTickSlider));
            TextBlock xtra = ((TextBlock)singleTickSlider.Template.FindName("lblMax", singleTickSlider));
            if (endvalue != null)
                endvalue.Visibility = Visibility.Visible;
            if (xtra != null)
                xtra.Visibility = Visibility.Visible;
            WithoutStages_PropertyChanged(null, new PropertyChangedEventArgs("IsXYSensitivity"));
            this.ColYLabel.Width = new GridLength(0);
            this.ColYTextBox.Width = new GridLength(0);
            this.ColXLabel.Width = new GridLength(0);
        }

        /// <summary>
        /// Commits an X drag. The dropped value, rounded to an integer, goes into the model and is
        /// sent, and the write snaps it to the step. The slider is then moved to the snapped model
        /// value, so singleTickSlider_ValueChanged finds no difference and no second write happens.
        /// Example with Steps 100: a drop at 1234.4 stores 1234, the write makes it 1300, and the
        /// thumb jumps to 1300.
        /// </summary>
        private void singleTickSlider_DragCompleted(object sender, RoutedEventArgs e)
        {
            ((MouseDPIModel)this.DataContext).X = Convert.ToInt32(((Slider)sender).Value);
            WithoutStages_PropertyChanged(null, new PropertyChangedEventArgs("X"));
            isDragging = false;
            singleTickSlider.Value = ((MouseDPIModel)this.DataContext).X;
        }

        /// <summary>
        /// Same commit for the Y slider; the Y write path snaps Y only and sends X as it stands.
        /// </summary>
        private void YTickSlider_DragCompleted(object sender, RoutedEventArgs e)
        {
            ((MouseDPIModel)this.DataContext).Y = Convert.ToInt32(((Slider)sender).Value);
            WithoutStages_PropertyChanged(null, new PropertyChangedEventArgs("Y"));
            isDragging = false;
            YTickSlider.Value = ((MouseDPIModel)this.DataContext).Y;
        }

        /// <summary>
        /// While a drag is in progress, only the X box follows, showing the snapped value, and
        /// nothing is sent until DragCompleted. An OldValue of 0 is treated as the first assignment
        /// and also only refreshes the box. Otherwise, a value that differs from model X is stored
        /// unsnapped and sent, and the write path snaps it. An equal value, as after a model-driven
        /// update, does nothing.
        /// </summary>
        private void singleTickSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!isDragging && this.DataContext != null)
            {
                if (e.OldValue != 0)
                {
                    if (((MouseDPIModel)this.DataContext).X != Convert.ToInt32(e.NewValue))
                    {
                        ((MouseDPIModel)this.DataContext).X = Convert.ToInt32(e.NewValue);
                        double temp = calulateChangedValue(e.NewValue);
                        DPIBoxX.Text = temp.ToString();
                        WithoutStages_PropertyChanged(null, new PropertyChangedEventArgs("X"));
                    }
                }
                else
                {
                    double temp = calulateChangedValue(e.NewValue);
                    DPIBoxX.Text = temp.ToString();
                }
            }
            else
            {
                double temp = calulateChangedValue(e.NewValue);
                DPIBoxX.Text = temp.ToString();
            }
        }

        /// <summary>
        /// Mirrors the X handler with one addition. Before Loaded, a differing value is neither
        /// stored nor sent; in independent mode the slider is instead put back to model Y, which
        /// re-enters this handler without a write.
        /// </summary>
        private void YTickSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!isDragging && this.DataContext != null)
            {
                if (e.OldValue != 0)
                {
                    if (((MouseDPIModel)this.DataContext).Y != Convert.ToInt32(e.NewValue))
                    {
                        if (!isLoading)
                        {
                            ((MouseDPIModel)this.DataContext).Y = Convert.ToInt32(e.NewValue);
                            double temp = calulateChangedValue(e.NewValue);
                            DPIBoxY.Text = temp.ToString();
                            WithoutStages_PropertyChanged(null, new PropertyChangedEventArgs("Y"));
                        }
                        else
                            if ((this.DataContext as MouseDPIModel).IsXYSensitivity)
                        {
                            YTickSlider.Value = ((MouseDPIModel)this.DataContext).Y;
                        }
                    }
                }
                else
                {
                    double temp = calulateChangedValue(e.NewValue);
                    DPIBoxY.Text = temp.ToString();
                }
            }
            else
            {
                double temp = calulateChangedValue(e.NewValue);
                DPIBoxY.Text = temp.ToString();
            }
        }

        private void singleTickSlider_DragStarted(object sender, RoutedEventArgs e)
        {
            isDragging = true;
        }

        private void YTickSlider_DragStarted(object sender, RoutedEventArgs e)
        {
            isDragging = true;
        }

        /// <summary>
        /// Commits the X box when it loses focus. Only plain digits or empty text are accepted;
        /// anything else, such as "-5" which PreviewTextInput lets through, is replaced by model X.
        /// With Minimum 100, Maximum 16000 and Steps 50: empty text or "0" becomes 100, "20000"
        /// becomes 16000, "1234" becomes 1250, and text flagged by DPIStages.ExceedsInt32 becomes
        /// Maximum.
        /// </summary>
        private void DPIBoxX_LostFocus(object sender, RoutedEventArgs e)
        {
            bool isTextAllowed = Regex.IsMatch(((TextBox)sender).Text, "^\\d+$");
            if (((TextBox)sender).Text == string.Empty)
            {
                isTextAllowed = true;
            }
            if (isTextAllowed)
            {
                // These branches only rewrite the text; the single rounding and store below
                // follows whichever branch ran.
                if (DPIBoxX.Text == string.Empty)
                {
                    DPIBoxX.Text = ((MouseDPIModel)this.DataContext).Limit.Minimum.ToString();
                }
                else if (DPIStages.ExceedsInt32(DPIBoxX.Text))
                {
                    DPIBoxX.Text = ((MouseDPIModel)this.DataContext).Limit.Maximum.ToString();
                }
                else if (Convert.ToInt32(DPIBoxX.Text) == 0 || Convert.ToInt32(DPIBoxX.Text) < ((MouseDPIModel)this.DataContext).Limit.Minimum)
                {
                    DPIBoxX.Text = ((MouseDPIModel)this.DataContext).Limit.Minimum.ToString();
                }
                else if (Convert.ToInt32(DPIBoxX.Text) > ((MouseDPIModel)this.DataContext).Limit.Maximum)
                {
                    DPIBoxX.Text = ((MouseDPIModel)this.DataContext).Limit.Maximum.ToString();
                }
                double temp = calulateChangedValue(Convert.ToInt32(DPIBoxX.Text));
                ((MouseDPIModel)this.DataContext).X = Convert.ToInt32(temp);
                singleTickSlider.Value = ((MouseDPIModel)this.DataContext).X;
                // The box is rewritten from the model, so it shows the snapped value rather than
                // what was typed.
                DPIBoxX.Text = ((MouseDPIModel)this.DataContext).X.ToString();
                WithoutStages_PropertyChanged(null, new PropertyChangedEventArgs("X"));
            }
            else
            {
                ((TextBox)sender).Text = ((MouseDPIModel)((TextBox)sender).DataContext).X.ToString();
            }
        }

        /// <summary>
        /// Same commit for the Y box against the same Limit; it writes model Y and the Y slider and
        /// sends through the Y path.
        /// </summary>
        private void DPIBoxY_LostFocus(object sender, RoutedEventArgs e)
        {
            bool isTextAllowed = Regex.IsMatch(((TextBox)sender).Text, "^\\d+$");
            if (((TextBox)sender).Text == string.Empty)
            {
                isTextAllowed = true;
            }
            if (isTextAllowed)
            {
                if (DPIBoxY.Text == string.Empty)
                {
                    DPIBoxY.Text = ((MouseDPIModel)this.DataContext).Limit.Minimum.ToString();
                }
                else if (DPIStages.ExceedsInt32(DPIBoxY.Text))
                {
                    DPIBoxY.Text = ((MouseDPIModel)this.DataContext).Limit.Maximum.ToString();
                }
                else if (Convert.ToInt32(DPIBoxY.Text) == 0 || Convert.ToInt32(DPIBoxY.Text) < ((MouseDPIModel)this.DataContext).Limit.Minimum)
                {
                    DPIBoxY.Text = ((MouseDPIModel)this.DataContext).Limit.Minimum.ToString();
                }
                else if (Convert.ToInt32(DPIBoxY.Text) > ((MouseDPIModel)this.DataContext).Limit.Maximum)
                {
                    DPIBoxY.Text = ((MouseDPIModel)this.DataContext).Limit.Maximum.ToString();
                }
                double temp = calulateChangedValue(Convert.ToInt32(DPIBoxY.Text));
                ((MouseDPIModel)this.DataContext).Y = Convert.ToInt32(temp);
                YTickSlider.Value = ((MouseDPIModel)this.DataContext).Y;
                DPIBoxY.Text = ((MouseDPIModel)this.DataContext).Y.ToString();
                WithoutStages_PropertyChanged(null, new PropertyChangedEventArgs("Y"));
            }
            else
            {
                ((TextBox)sender).Text = ((MouseDPIModel)((TextBox)sender).DataContext).Y.ToString();
            }
        }

        /// <summary>
        /// Rounds a value up to the next multiple of Limit.Steps. A step of 0 returns the converted
        /// value unchanged, and any conversion failure returns Minimum. Examples with Steps 50:
        /// 1230 gives 1250, 1250 stays 1250 and 1 gives 50; with Steps 0, 1230 stays 1230.
        /// </summary>
        private double calulateChangedValue(object objValue)
        {
            try
            {
                double retValue = Convert.ToDouble(objValue);
                int intStep = ((MouseDPIModel)this.DataContext).Limit.Steps;
                if (intStep != 0)
                {
                    if (string.IsNullOrWhiteSpace(objValue.ToString().Trim()))
                    {
                        objValue = ((MouseDPIModel)this.DataContext).Limit.Minimum;
                    }
                    retValue = Convert.ToDouble(objValue);
                    // Ceiling, not rounding: with Steps 50, 1201 goes up to 1250, never down to
                    // 1200.
                    retValue = (Math.Ceiling(retValue / intStep)) * intStep;
                }
                return retValue;
            }
            catch (Exception)
            {
                return ((MouseDPIModel)this.DataContext).Limit.Minimum;
            }
        }

        /// <summary>
        /// Shared by both sliders. A drag on either one suspends writes from both ValueChanged
        /// handlers until a DragCompleted clears it.
        /// </summary>
        bool isDragging = false;
        /// <summary>
        /// Tracks typing live. While the X box holds digits within Minimum to Maximum inclusive,
        /// model X takes the snapped value, but nothing is sent; the write waits for Return or loss
        /// of focus. Partial entries such as "1" with Minimum 100 leave the model untouched.
        /// </summary>
        private void DPIBoxX_TextChanged(object sender, TextChangedEventArgs e)
        {
            bool isTextAllowed = Regex.IsMatch(((TextBox)sender).Text, "^\\d+$");
            if (((TextBox)sender).Text == string.Empty)
            {
                isTextAllowed = true;
            }
            if (isTextAllowed)
            {
                // The empty-text check comes before the text is parsed.
                int typedValue;
                if (DPIBoxX.Text != string.Empty && int.TryParse(((TextBox)sender).Text, out typedValue) && typedValue >= ((MouseDPIModel)this.DataContext).Limit.Minimum && typedValue <= ((MouseDPIModel)this.DataContext).Limit.Maximum)
                {
                    double temp = calulateChangedValue(Convert.ToInt32(DPIBoxX.Text));
                    ((MouseDPIModel)this.DataContext).X = Convert.ToInt32(temp);
                }
            }
        }

        /// <summary>
        /// Return commits the X box exactly as DPIBoxX_LostFocus does: clamp, snap, update the
        /// model, slider and box, then send. If the text is not plain digits, Return or Escape
        /// restores model X instead.
        /// </summary>
        private void DPIBoxX_KeyUp(object sender, KeyEventArgs e)
        {
            bool isTextAllowed = Regex.IsMatch(((TextBox)sender).Text, "^\\d+$");
            if (((TextBox)sender).Text == string.Empty)
            {
                isTextAllowed = true;
            }
            if (isTextAllowed)
            {
                if (e.Key == Key.Return)
                {
                    if (DPIBoxX.Text == string.Empty)
                    {
                        DPIBoxX.Text = ((MouseDPIModel)this.DataContext).Limit.Minimum.ToString();
                    }
                    else if (DPIStages.ExceedsInt32(((TextBox)sender).Text))
                    {
                        DPIBoxX.Text = ((MouseDPIModel)this.DataContext).Limit.Maximum.ToString();
                    }
                    else if (Convert.ToInt32(((TextBox)sender).Text) == 0 || Convert.ToInt32(((TextBox)sender).Text) < ((MouseDPIModel)this.DataContext).Limit.Minimum)
                    {
                        DPIBoxX.Text = ((MouseDPIModel)this.DataContext).Limit.Minimum.ToString();
                    }
                    else if (Convert.ToInt32(((TextBox)sender).Text) > ((MouseDPIModel)this.DataContext).Limit.Maximum)
                    {
                        DPIBoxX.Text = ((MouseDPIModel)this.DataContext).Limit.Maximum.ToString();
                    }
                    double temp = calulateChangedValue(Convert.ToInt32(DPIBoxX.Text));
                    ((MouseDPIModel)this.DataContext).X = Convert.ToInt32(temp);
                    singleTickSlider.Value = ((MouseDPIModel)this.DataContext).X;
                    DPIBoxX.Text = ((MouseDPIModel)this.DataContext).X.ToString();
                    WithoutStages_PropertyChanged(null, new PropertyChangedEventArgs("X"));
                }
                else if (e.Key == Key.Back || e.Key == Key.Tab)
                {
                    if (e.Key == Key.Back && ((TextBox)sender).Text != string.Empty)
                    {
                        isTextAllowed = Regex.IsMatch(((TextBox)sender).Text, "^\\d+$");
                    }
                    if (e.Key == Key.Tab)
                    {
                        isTextAllowed = Regex.IsMatch(((TextBox)sender).Text, "^\\d+$");
                    }
                }
            }
            else
            {
                if (e.Key == Key.Return || e.Key == Key.Escape)
                {
                    ((TextBox)sender).Text = ((MouseDPIModel)((TextBox)sender).DataContext).X.ToString();
                }
            }
        }

        /// <summary>
        /// Built once in the constructor and shared by the typing and paste filters.
        /// </summary>
        private readonly Regex _numMatch;
        /// <summary>
        /// Rejects a keystroke if the text it would produce, with the typed characters inserted at
        /// the caret, is not an optional minus followed by digits. Selected text is not removed
        /// before the test. Example: typing "a" into "12" with the caret after "1" tests "1a2" and
        /// is refused, while "-" at the start tests "-12" and is allowed.
        /// </summary>
        private void DPIBoxX_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox target = ((TextBox)sender);
            String nextString = target.Text.Insert(target.CaretIndex, e.Text);
            e.Handled = !_numMatch.IsMatch(nextString);
        }

        /// <summary>
        /// Live Y tracking like DPIBoxX_TextChanged, except that the range test excludes the limits
        /// themselves. Typing exactly Minimum or Maximum leaves model Y unchanged until the entry
        /// is committed.
        /// </summary>
        private void DPIBoxY_TextChanged(object sender, TextChangedEventArgs e)
        {
            bool isTextAllowed = Regex.IsMatch(((TextBox)sender).Text, "^\\d+$");
            if (((TextBox)sender).Text == string.Empty)
            {
                isTextAllowed = true;
            }
            if (isTextAllowed)
            {
                int typedValue;
                if (DPIBoxY.Text != string.Empty && int.TryParse(((TextBox)sender).Text, out typedValue) && typedValue > ((MouseDPIModel)this.DataContext).Limit.Minimum && typedValue < ((MouseDPIModel)this.DataContext).Limit.Maximum)
                {
                    double temp = calulateChangedValue(Convert.ToInt32(DPIBoxY.Text));
                    ((MouseDPIModel)this.DataContext).Y = Convert.ToInt32(temp);
                }
            }
        }

        /// <summary>
        /// Return commits the Y box the same way DPIBoxY_LostFocus does; with non-digit text,
        /// Return or Escape puts model Y back.
        /// </summary>
        private void DPIBoxY_KeyUp(object sender, KeyEventArgs e)
        {
            bool isTextAllowed = Regex.IsMatch(((TextBox)sender).Text, "^\\d+$");
            if (((TextBox)sender).Text == string.Empty)
            {
                isTextAllowed = true;
            }
            if (isTextAllowed)
            {
                if (e.Key == Key.Return)
                {
                    if (DPIBoxY.Text == string.Empty)
                    {
                        DPIBoxY.Text = ((MouseDPIModel)this.DataContext).Limit.Minimum.ToString();
                    }
                    else if (DPIStages.ExceedsInt32(((TextBox)sender).Text))
                    {
                        DPIBoxY.Text = ((MouseDPIModel)this.DataContext).Limit.Maximum.ToString();
                    }
                    else if (Convert.ToInt32(((TextBox)sender).Text) == 0 || Convert.ToInt32(((TextBox)sender).Text) < ((MouseDPIModel)this.DataContext).Limit.Minimum)
                    {
                        DPIBoxY.Text = ((MouseDPIModel)this.DataContext).Limit.Minimum.ToString();
                    }
                    else if (Convert.ToInt32(((TextBox)sender).Text) > ((MouseDPIModel)this.DataContext).Limit.Maximum)
                    {
                        DPIBoxY.Text = ((MouseDPIModel)this.DataContext).Limit.Maximum.ToString();
                    }
                    double temp = calulateChangedValue(Convert.ToInt32(DPIBoxY.Text));
                    ((MouseDPIModel)this.DataContext).Y = Convert.ToInt32(temp);
                    YTickSlider.Value = ((MouseDPIModel)this.DataContext).Y;
                    DPIBoxY.Text = ((MouseDPIModel)this.DataContext).Y.ToString();
                    WithoutStages_PropertyChanged(null, new PropertyChangedEventArgs("Y"));
                }
                else if (e.Key == Key.Back || e.Key == Key.Tab)
                {
                    if (e.Key == Key.Back && ((TextBox)sender).Text != string.Empty)
                    {
                        isTextAllowed = Regex.IsMatch(((TextBox)sender).Text, "^\\d+$");
                    }
                    if (e.Key == Key.Tab)
                    {
                        isTextAllowed = Regex.IsMatch(((TextBox)sender).Text, "^\\d+$");
                    }
                }
            }
            else
            {
                if (e.Key == Key.Return || e.Key == Key.Escape)
                {
                    ((TextBox)sender).Text = ((MouseDPIModel)((TextBox)sender).DataContext).Y.ToString();
                }
            }
        }

        /// <summary>
        /// Marks Space and Return as handled on key down so the box does not act on them; KeyUp
        /// still receives Return and commits there.
        /// </summary>
        private void DPIBoxX_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space || e.Key == Key.Return)
            {
                e.Handled = true;
            }
        }

        private void Slider_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
        }

        /// <summary>
        /// Allows a paste only if it is string data made of an optional minus and digits, testing
        /// the pasted text alone rather than the resulting box text. Anything else, including
        /// non-text data, is cancelled.
        /// </summary>
        private void DPIBoxX_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String text = (String)e.DataObject.GetData(typeof(String));
                if (!_numMatch.IsMatch(text))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Set from outside. While it is true, device DPI and stage events are ignored and a new
        /// data context does not fetch the current value from the service.
        /// </summary>
        public bool isLoadFromKeyMapping;
        /// <summary>
        /// True from construction until Loaded; during that time YTickSlider_ValueChanged holds
        /// back Y writes.
        /// </summary>
        private bool isLoading;
    }
}
