/*
 * Keeps one mouse DPI value (X, and optionally a separate Y) in step between two sliders, a
 * numeric text box, a MouseDPIModel held as DataContext, and the device. User edits come from
 * slider drags, slider value changes, the text box and the XY checkbox. They all end in
 * singleUIWithoutStage_PropertyChanged, which rounds values up to the model's step, sends them
 * through DPIControllerClient and then writes them into the active stage via SetStagesDPI. Device
 * notifications from the DeviceEventsClient singleton go the other way, updating the model and
 * controls on the UI thread. The isLoading, isUICall and isDragging flags decide whether a change
 * is only shown or also written to the device, and isLoadFromKeyMapping switches off device reads
 * and device events.
 */
namespace Ixtelin.Welbevia.MouseSingleDPIControl
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using Contract.Common;
    using Ixtelin.Welbevia.Common;
    using Ixtelin.Welbevia.Model;

    /// <summary>
    /// <see cref="SingleWithoutStages"/>
    /// </summary>
    public partial class SingleWithoutStages : UserControl
    {
        /// <summary>
        /// Declaring var.
        /// </summary>
        private Ixtelin.Welbevia.Common.DPIControllerClient objDPIClient;
        /// <summary>
        /// Used synchronously by SetStagesDPI to read and write the per-stage table, while
        /// objDPIClient carries the single DPI requests.
        /// </summary>
        private Ixtelin.Welbevia.Common.DPIStagesControllerClient objStagesClient;
        /// <summary>
        /// Shared event source from DeviceEventsClient.getInstance(); its handlers are attached in
        /// the constructor and attached again in Loaded.
        /// </summary>
        private Ixtelin.Welbevia.Common.DeviceEventsClient dec;
        /// <summary>
        /// True between a slider's DragStarted and DragCompleted. While it is set, ValueChanged
        /// only refreshes the text box, so a drag produces one device write, made on DragCompleted.
        /// </summary>
        private bool isDragging;
        /// <summary>
        /// True from construction until the first Loaded. While it is set, no write reaches the
        /// device and the Y slider's ValueChanged does not push into the model. Nothing here sets
        /// it back to true after Loaded.
        /// </summary>
        private bool isLoading;
        /// <summary>
        /// Matches an optional leading minus followed by one or more digits. A lone "-" fails, so a
        /// minus can only be typed in front of digits already in the box.
        /// </summary>
        private readonly System.Text.RegularExpressions.Regex _numMatch;
        /// <summary>
        /// When true, both device event handlers and the device read in DataContextChanged are
        /// skipped, so the model's own values stay in place.
        /// </summary>
        public bool isLoadFromKeyMapping = false;
        /// <summary>
        /// To know current device.
        /// </summary>
        public Ixtelin.Welbevia.Common.DeviceInfo GetSetDevice { get; set; }

        /// <summary>
        /// initialize mouse profile.
        /// </summary>
        public Profile GetSetProfile { get; set; }

        /// <summary>
        /// Cleared only while DataContextChanged pushes model values into the controls, so slider
        /// events raised by that refresh do not write back to the device.
        /// </summary>
        private bool isUICall = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="SingleWithoutStages"/> class.
        /// </summary>
        public SingleWithoutStages()
        {
            this.InitializeComponent();
            this.isDragging = false;
            this.isLoadFromKeyMapping = false;
            // Starts true and is cleared by Loaded, so changes raised before the control is shown
            // do not write to the device.
            this.isLoading = true;
            this.DataContextChanged += singleUIWithoutStage_DataContextChanged;
            this.Loaded += singleUIWithoutStage_Loaded;
            this.Unloaded += singleUIWithoutStage_Unloaded;
            this.dec = DeviceEventsClient.getInstance();
            // The singleton's events keep this control alive, so the handlers are removed on
            // Unloaded and added again on Loaded.
            this.dec.OnDPIChanged += Dec_OnDPIChanged;
            this.dec.OnDPIStageChanged += ObjDeviceEventClient_OnDPIStageChanged;
            this.objStagesClient = new Ixtelin.Welbevia.Common.DPIStagesControllerClient();
            this.objDPIClient = new Ixtelin.Welbevia.Common.DPIControllerClient();
            this._numMatch = new System.Text.RegularExpressions.Regex(@"^-?\d+$");
        }

        /// <summary>
        /// Moves the model and controls to the stage the device reports as active.
        /// activeStageNumber is used directly as an index into model.Stages, so it must be a valid
        /// index there.
        /// </summary>
        private void ObjDeviceEventClient_OnDPIStageChanged(Device d, int activeStageNumber)
        {
            int X = 0, Y = 0;
            // Events for other products return at once, before any dispatcher work.
            if (d.Product_ID != ApplicationSetting._instance.CurrentDevice.Product_ID)
            {
                return;
            }
            // The update touches sliders and the text box, so it is marshalled to the UI thread.
            // Dispatcher.Invoke blocks the raising thread until the update finishes.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // The product is checked again inside the dispatched call, against whatever device
                // is current when it runs.
                if (!isLoadFromKeyMapping && ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Product_ID == d.Product_ID)
                {
                    MouseDPIModel model = this.DataContext as MouseDPIModel;
                    // Without a MouseDPIModel as DataContext there is nothing to update.
                    if (model == null)
                    {
                        return;
                    }
                    model.SelectedSensitivityStageNumber = activeStageNumber;
                    model.X = model.Stages[activeStageNumber].X;
                    model.Y = model.Stages[activeStageNumber].Y;
                    X = model.Stages[activeStageNumber].X;
                    Y = model.Stages[activeStageNumber].Y;
                    // The model's X is assigned before the slider value, so
                    // singleTickSlider_ValueChanged normally finds them equal and does not call
                    // the property handler. The reported value is shown without being written back
                    // to the device.
                    this.singleTickSlider.Value = ((MouseDPIModel)this.DataContext).X = model.X;
                    // The same ordering keeps YTickSlider_ValueChanged from writing Y back.
                    this.YTickSlider.Value = ((MouseDPIModel)this.DataContext).Y = model.Y;
                    this.DPIBoxX.Text = ((MouseDPIModel)this.DataContext).X.ToString();
                }
            }));
        }

        /// <summary>
        /// Events raised whenever there is any DPI change.
        /// </summary>
        /// <param name="x">Current x value.</param>
        /// <param name="y">Current y value.</param>
        private void Dec_OnDPIChanged(Device currentDevice, uint x, uint y)
        {
            // Applies a DPI reported by the device to the model and controls on the UI thread.
            // Unlike the stage handler, the product check happens only inside the dispatched call.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (!isLoadFromKeyMapping)
                {
                    var device = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice;
                    MouseDPIModel model = this.DataContext as MouseDPIModel;
                    if (model != null && currentDevice.Product_ID == device.Product_ID)
                    {
                        // The new values go into the stage the model has selected, if any, not
                        // one named by the device.
                        int currentActiverStage = model.SelectedSensitivityStageNumber;
                        // With a negative selected stage number no stage entry is updated, but the
                        // model's X and Y below still are.
                        if (currentActiverStage >= 0)
                        {
                            // Convert.ToInt32 throws OverflowException for a uint above
                            // int.MaxValue.
                            model.Stages[currentActiverStage].X = Convert.ToInt32(x);
                            model.Stages[currentActiverStage].Y = Convert.ToInt32(y);
                        }
                        model.X = Convert.ToInt32(x);
                        model.Y = Convert.ToInt32(y);
                        // The model already holds the new value, so this slider change does not
                        // lead to a write back.
                        singleTickSlider.Value = ((MouseDPIModel)this.DataContext).X;
                        YTickSlider.Value = ((MouseDPIModel)this.DataContext).Y;
                        DPIBoxX.Text = ((MouseDPIModel)this.DataContext).X.ToString();
                    }
                }
            }));
        }

        /// <summary>
        /// Events raised when user control is loaded.
        /// </summary>
        /// <param name="sender"><see cref="object"/></param>
        /// <param name="e"><see cref="RoutedEventArgs"/></param>
        private void singleUIWithoutStage_Loaded(object sender, RoutedEventArgs e)
        {
            // Once this is cleared, the property handler and SetStagesDPI may write to the device.
            this.isLoading = false;
            // Removing before adding keeps exactly one subscription per event. The constructor
            // already attached these handlers, so the first Loaded would otherwise double them,
            // and a Loaded after Unloaded restores them.
            this.dec.OnDPIChanged -= Dec_OnDPIChanged;
            this.dec.OnDPIChanged += Dec_OnDPIChanged;
            this.dec.OnDPIStageChanged -= ObjDeviceEventClient_OnDPIStageChanged;
            this.dec.OnDPIStageChanged += ObjDeviceEventClient_OnDPIStageChanged;
        }

        private void singleUIWithoutStage_Unloaded(object sender, RoutedEventArgs e)
        {
            this.dec.OnDPIChanged -= Dec_OnDPIChanged;
            this.dec.OnDPIStageChanged -= ObjDeviceEventClient_OnDPIStageChanged;
        }

        /// <summary>
        /// Events raised whenever there is any change in data Context.
        /// </summary>
        /// <param name="sender">Control.</param>
        /// <param name="e">Events arguments.</param>
        private async void singleUIWithoutStage_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null DataContext leaves the controls as they are.
            if (this.DataContext != null)
            {
                ((MouseDPIModel)this.DataContext).PropertyChanged += this.singleUIWithoutStage_PropertyChanged;

                // In key-mapping mode the model's own X and Y are kept; otherwise the device's
                // current DPI replaces them.
                if (!isLoadFromKeyMapping)
                {
                    // Reads by the handle of the application's current device, not GetSetDevice.
                    // The continuation resumes on the UI thread, so the control updates below run
                    // there.
                    var objCurrentDPI = await this.objDPIClient.GetByDeviceHandle(ApplicationSetting._instance.CurrentDevice.Handle);
                    if (objCurrentDPI != null)
                    {
                        ((MouseDPIModel)this.DataContext).X = Convert.ToInt32(objCurrentDPI.X);
                        ((MouseDPIModel)this.DataContext).Y = Convert.ToInt32(objCurrentDPI.Y);
                    }
                    else
                    {
                        // On a null result the model keeps its existing X and Y, and the controls
                        // still refresh from them.
                        Ixtelin.Welbevia.Logging.RzLogger.WriteLogs("GetByDeviceHandle return null");
                    }
                }

                // While isUICall is false, ValueChanged handlers raised by these assignments may
                // reach the property handler, but SetAsync and the stage Set are skipped.
                // RaiseDpiEvent still runs.
                isUICall = false;
                singleTickSlider.Value = ((MouseDPIModel)this.DataContext).X;
                YTickSlider.Value = ((MouseDPIModel)this.DataContext).Y;
                // Shows "X" on the thumb only when separate X and Y are on, matching what
                // isXY_Checked and isXY_Unchecked set.
                if (((MouseDPIModel)this.DataContext).IsXYSensitivity)
                {
                    ((MouseDPIModel)this.DataContext).ThumbText = "X";
                }
                else
                {
                    ((MouseDPIModel)this.DataContext).ThumbText = string.Empty;

                }

                // Both sliders take their range and tick spacing from the model's Limit, and
                // calulateChangedValue rounds to the same Steps.
                singleTickSlider.Maximum = ((MouseDPIModel)this.DataContext).Limit.Maximum;
                singleTickSlider.Minimum = ((MouseDPIModel)this.DataContext).Limit.Minimum;
                singleTickSlider.TickFrequency = ((MouseDPIModel)this.DataContext).Limit.Steps;

                YTickSlider.Maximum = ((MouseDPIModel)this.DataContext).Limit.Maximum;
                YTickSlider.Minimum = ((MouseDPIModel)this.DataContext).Limit.Minimum;
                YTickSlider.TickFrequency = ((MouseDPIModel)this.DataContext).Limit.Steps;

                // The text box is set directly because a slider change that matches the model
                // leaves DPIBoxX alone.
                DPIBoxX.Text = ((MouseDPIModel)this.DataContext).X.ToString();
                isUICall = true;
            }
        }

        /// <summary>
        /// Events have been caused whenever there is any change in model.
        /// </summary>
        /// <param name="sender">Control.</param>
        /// <param name="e">Event arguments.</param>
        private void singleUIWithoutStage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Does work only when sender is null, which is how every call in this control invokes
            // it; events the model raises with a non-null sender do nothing here. Each branch
            // rounds values up to the step, builds a DPI request, sends it unless suppressed, and
            // raises the DPI event.
            if (sender == null && this.DataContext != null)
            {
                if (e.PropertyName == "IsXYSensitivity")
                {
                    // One request per change, carrying GetSetDevice and GetSetProfile as they are
                    // set on the control.
                    Contract.DPILib.DPI objDPI = new Contract.DPILib.DPI();
                    objDPI.Device = GetSetDevice;
                    var startValue = ((MouseDPIModel)this.DataContext).X;
                    // Rounds up to Limit.Steps: with Steps 50, an X of 830 becomes ceil(16.6) × 50
                    // = 850, and 850 stays 850.
                    startValue = calulateChangedValue(startValue);
                    ((MouseDPIModel)this.DataContext).X = Convert.ToInt32(startValue);

                    startValue = ((MouseDPIModel)this.DataContext).Y;
                    startValue = calulateChangedValue(startValue);
                    ((MouseDPIModel)this.DataContext).Y = Convert.ToInt32(startValue);

                    // IsXYSensitivity false means linked axes: the request and the model both take
                    // X for Y, and Independent is sent as false.
                    if (!((MouseDPIModel)this.DataContext).IsXYSensitivity)
                    {
                        objDPI.X = Convert.ToUInt16(((MouseDPIModel)this.DataContext).X);
                        // ToUInt16 throws OverflowException for values above 65535 or below zero.
                        objDPI.Y = Convert.ToUInt16(((MouseDPIModel)this.DataContext).X);
                        ((MouseDPIModel)this.DataContext).Y = ((MouseDPIModel)this.DataContext).X;
                    }
                    else
                    {
                        objDPI.X = Convert.ToUInt16(((MouseDPIModel)this.DataContext).X);
                        objDPI.Y = Convert.ToUInt16(((MouseDPIModel)this.DataContext).Y);
                    }
                    objDPI.Independent = Convert.ToBoolean(((MouseDPIModel)this.DataContext).IsXYSensitivity);
                    objDPI.Profile = GetSetProfile;
                    // Writes happen only after Loaded and outside the DataContextChanged refresh.
                    if (isUICall && !isLoading)
                    {
                        // The task is not awaited, so the handler carries on to RaiseDpiEvent and
                        // SetStagesDPI before the write completes.
                        var result = System.Threading.Tasks.Task.Run(() => objDPIClient.SetAsync(objDPI));
                    }
                    // Raised whether or not the request was sent.
                    Ixtelin.Welbevia.Common.UtilityFunctions.RaiseDpiEvent();
                }
                else if (e.PropertyName == "X")
                {
                    // Same steps as the IsXYSensitivity branch, for a changed X.
                    Contract.DPILib.DPI objDPI = new Contract.DPILib.DPI();
                    objDPI.Device = GetSetDevice;
                    var startValue = ((MouseDPIModel)this.DataContext).X;
                    startValue = calulateChangedValue(startValue);
                    ((MouseDPIModel)this.DataContext).X = Convert.ToInt32(startValue);

                    startValue = ((MouseDPIModel)this.DataContext).Y;
                    startValue = calulateChangedValue(startValue);
                    ((MouseDPIModel)this.DataContext).Y = Convert.ToInt32(startValue);

                    // When the axes are linked, a change of X also moves the model's Y to match.
                    if (!((MouseDPIModel)this.DataContext).IsXYSensitivity)
                    {
                        objDPI.X = Convert.ToUInt16(((MouseDPIModel)this.DataContext).X);
                        objDPI.Y = Convert.ToUInt16(((MouseDPIModel)this.DataContext).X);
                        ((MouseDPIModel)this.DataContext).Y = ((MouseDPIModel)this.DataContext).X;
                    }
                    else
                    {
                        objDPI.X = Convert.ToUInt16(((MouseDPIModel)this.DataContext).X);
                        objDPI.Y = Convert.ToUInt16(((MouseDPIModel)this.DataContext).Y);
                    }
                    objDPI.Independent = Convert.ToBoolean(((MouseDPIModel)this.DataContext).IsXYSensitivity);
                    objDPI.Profile = GetSetProfile;
                    if (isUICall && !isLoading)
                    {
                        var result = System.Threading.Tasks.Task.Run(() => objDPIClient.SetAsync(objDPI));
                    }
                    Ixtelin.Welbevia.Common.UtilityFunctions.RaiseDpiEvent();
                }
                else if (e.PropertyName == "Y")
                {
                    // Unlike the other branches, only Y is rounded here, and the request carries X
                    // and Y as they stand; X is never copied into Y.
                    Contract.DPILib.DPI objDPI = new Contract.DPILib.DPI();
                    objDPI.Device = GetSetDevice;

                    var startValue = ((MouseDPIModel)this.DataContext).Y;
                    startValue = calulateChangedValue(startValue);
                    ((MouseDPIModel)this.DataContext).Y = Convert.ToInt32(startValue);

                    startValue = ((MouseDPIModel)this.DataContext).Y;
                    startValue = calulateChangedValue(startValue);
                    ((MouseDPIModel)this.DataContext).Y = Convert.ToInt32(startValue);

                    objDPI.X = Convert.ToUInt16(((MouseDPIModel)this.DataContext).X);
                    objDPI.Y = Convert.ToUInt16(((MouseDPIModel)this.DataContext).Y);

                    objDPI.Independent = Convert.ToBoolean(((MouseDPIModel)this.DataContext).IsXYSensitivity);
                    objDPI.Profile = GetSetProfile;
                    if (isUICall && !isLoading)
                    {
                        var result = System.Threading.Tasks.Task.Run(() => objDPIClient.SetAsync(objDPI));
                    }
                    Ixtelin.Welbevia.Common.UtilityFunctions.RaiseDpiEvent();
                }

                // Reached for any property name, even one that matched no branch, as long as a
                // device has been set.
                if (GetSetDevice != null)
                {
                    // Runs after the single DPI request, so the active stage records the same
                    // values.
                    this.SetStagesDPI();
                }
            }
        }

        /// <summary>
        /// Whenever we have on change in single stages we need to call stages set.
        /// </summary>
        private void SetStagesDPI()
        {
            // Reads the stage table synchronously on the UI thread. The model's values go into the
            // stage at index Active, which must exist in Stages.
            Contract.DPIStagesLib.DPIStages objStagesDPI = this.objStagesClient.GetByDeviceHandle(GetSetDevice.Handle);
            objStagesDPI.Profile = GetSetProfile;
            // ToUInt32 throws on a negative X or Y.
            objStagesDPI.Stages[objStagesDPI.Active].X = Convert.ToUInt32(((MouseDPIModel)this.DataContext).X);
            objStagesDPI.Stages[objStagesDPI.Active].Y = Convert.ToUInt32(((MouseDPIModel)this.DataContext).Y);
            objStagesDPI.Stages[objStagesDPI.Active].Independent = Convert.ToBoolean(((MouseDPIModel)this.DataContext).IsXYSensitivity);
            // The stage table is read and edited even when the write is suppressed; only Set is
            // skipped.
            if (isUICall && !isLoading)
            {
                this.objStagesClient.Set(objStagesDPI);
            }
        }

        /// <summary>
        /// Events raised whenever we need to set x and y value to same.
        /// </summary>
        /// <param name="sender">Control.</param>
        /// <param name="e">Event arguments.</param>
        private void isXY_Checked(object sender, RoutedEventArgs e)
        {
            // The ThumbText and Y slider changes need a model, but the label changes below run
            // regardless.
            if (this.DataContext != null)
            {
                ((MouseDPIModel)this.DataContext).ThumbText = "X";
                YTickSlider.Visibility = Visibility.Visible;
                // Copying the X slider into Y can raise YTickSlider_ValueChanged before
                // IsXYSensitivity is set. After Loaded, that stores Y in the model and sends a Y
                // request first.
                YTickSlider.Value = singleTickSlider.Value;
                ((MouseDPIModel)this.DataContext).IsXYSensitivity = true;
            }
            // FindName returns null until the slider's template has an element of that name, hence
            // the checks below.
            var lblMinMaxValue = (TextBlock)singleTickSlider.Template.FindName("lblMin", singleTickSlider);
            var lblMaxValue = (TextBlock)singleTickSlider.Template.FindName("lblMax", singleTickSlider);
            if (lblMinMaxValue != null)
            {
                lblMinMaxValue.Visibility = Visibility.Collapsed;
            }
            if (lblMaxValue != null)
            {
                lblMaxValue.Visibility = Visibility.Collapsed;
            }
            // Called directly with a null sender, so the handler runs its IsXYSensitivity branch
            // and sends both values with Independent true.
            this.singleUIWithoutStage_PropertyChanged(null, new PropertyChangedEventArgs("IsXYSensitivity"));
        }

        /// <summary>
        /// Events raised whenever we need to uncheck our checkbox.
        /// </summary>
        /// <param name="sender">Control.</param>
        /// <param name="e">Events arguments.</param>
        private void isXY_Unchecked(object sender, RoutedEventArgs e)
        {
            // Same model check as in isXY_Checked.
            if (this.DataContext != null)
            {
                ((MouseDPIModel)this.DataContext).ThumbText = "";
                YTickSlider.Visibility = Visibility.Collapsed;
                ((MouseDPIModel)this.DataContext).IsXYSensitivity = false;
                // The hidden Y slider now follows X. The handler call below also copies X into the
                // model's Y and sends X for both axes with Independent false.
                YTickSlider.Value = ((MouseDPIModel)this.DataContext).X;
            }
            var lblMinMaxValue = (TextBlock)singleTickSlider.Template.FindName("lblMin", singleTickSlider);
            var lblMaxValue = (TextBlock)singleTickSlider.Template.FindName("lblMax", singleTickSlider);
            if (lblMinMaxValue != null)
            {
                lblMinMaxValue.Visibility = Visibility.Visible;
            }
            if (lblMaxValue != null)
            {
                lblMaxValue.Visibility = Visibility.Visible;
            }
            this.singleUIWithoutStage_PropertyChanged(null, new PropertyChangedEventArgs("IsXYSensitivity"));
        }

        /// <summary>
        /// Event raised when drag is completed on X slider.
        /// </summary>
        /// <param name="sender">Control.</param>
        /// <param name="e">Event Argument.</param>
        private void singleTickSlider_DragCompleted(object sender, RoutedEventArgs e)
        {
            ((MouseDPIModel)this.DataContext).X = Convert.ToInt32(((Slider)sender).Value);
            // Value changes during the drag only updated the text box, so this is the one write
            // for the whole drag.
            this.singleUIWithoutStage_PropertyChanged(null, new PropertyChangedEventArgs("X"));
            this.isDragging = false;
        }

        /// <summary>
        /// Event raised when drag is completed on Y slider.
        /// </summary>
        /// <param name="sender">Control.</param>
        /// <param name="e">Event Argument.</param>
        private void YTickSlider_DragCompleted(object sender, RoutedEventArgs e)
        {
            ((MouseDPIModel)this.DataContext).Y = Convert.ToInt32(((Slider)sender).Value);
            // Same single write at the end of a Y drag.
            this.singleUIWithoutStage_PropertyChanged(null, new PropertyChangedEventArgs("Y"));
            this.isDragging = false;
        }

        /// <summary>
        /// Events raised whenever there is any value change in the X Slider.
        /// </summary>
        /// <param name="sender">Control.</param>
        /// <param name="e">Events arguments.</param>
        private void singleTickSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // An OldValue of 0 is treated like a drag: the text box is refreshed but the model is
            // not touched. This covers the first move away from a slider's default of 0.
            if (!this.isDragging && this.DataContext != null && e.OldValue != 0)
            {
                // When the model already holds the value, as after a device event or a text-box
                // commit, nothing more happens and no write is made.
                if (((MouseDPIModel)this.DataContext).X != Convert.ToInt32(e.NewValue))
                {
                    ((MouseDPIModel)this.DataContext).X = Convert.ToInt32(e.NewValue);
                    // Display only: with Steps 50, a slider at 1234 shows 1250 while the model
                    // keeps 1234 until the handler rounds it.
                    var amount = calulateChangedValue(e.NewValue);
                    this.DPIBoxX.Text = amount.ToString();
                    this.singleUIWithoutStage_PropertyChanged(null, new PropertyChangedEventArgs("X"));
                }
            }
            else
            {
                // During a drag only the rounded text changes.
                var amount = calulateChangedValue(e.NewValue);
                this.DPIBoxX.Text = amount.ToString();
            }
        }

        /// <summary>
        /// Events raised whenever there is any value change in the Y Slider.
        /// </summary>
        /// <param name="sender">Control.</param>
        /// <param name="e">Events arguments.</param>
        private void YTickSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Same gate as the X slider.
            if (!this.isDragging && this.DataContext != null && e.OldValue != 0)
            {
                if (((MouseDPIModel)this.DataContext).Y != Convert.ToInt32(e.NewValue))
                {
                    // Before Loaded, the Y slider never updates the model. After Loaded, it
                    // updates the model, sends a Y request and returns.
                    if (!this.isLoading)
                    {
                        ((MouseDPIModel)this.DataContext).Y = Convert.ToInt32(e.NewValue);
                        var amount = calulateChangedValue(e.NewValue);
                        this.singleUIWithoutStage_PropertyChanged(null, new PropertyChangedEventArgs("Y"));
                        return;
                    }
                    // Before Loaded, with separate axes, the slider is put back to the model's Y.
                    // That raises this handler again with matching values, which then does
                    // nothing.
                    if (((MouseDPIModel)this.DataContext).IsXYSensitivity)
                    {
                        this.YTickSlider.Value = ((MouseDPIModel)this.DataContext).Y;
                    }
                }
            }
            else
            {
                var amount = calulateChangedValue(e.NewValue);
            }
        }

        /// <summary>
        /// Event has been raised when drag is started on X slider thumb.
        /// </summary>
        /// <param name="sender">Control.</param>
        /// <param name="e">Event argument for new and old values.</param>
        private void singleTickSlider_DragStarted(object sender, RoutedEventArgs e)
        {
            // Keeps ValueChanged from updating the model until DragCompleted.
            this.isDragging = true;
        }

        /// <summary>
        /// Event has been raised when drag is started on Y slider thumb.
        /// </summary>
        /// <param name="sender">Control.</param>
        /// <param name="e">Event argument for new and old values.</param>
        private void YTickSlider_DragStarted(object sender, RoutedEventArgs e)
        {
            this.isDragging = true;
        }

        /// <summary>
        /// Events raised when user press enter or press tab.
        /// </summary>
        /// <param name="sender">Control.</param>
        /// <param name="e">Events arguments.</param>
        private void DPIBoxX_LostFocus(object sender, RoutedEventArgs e)
        {
            // An empty box, zero, anything below 100, or a value that does not fit an int becomes
            // 100 before rounding.
            if (this.DPIBoxX.Text == string.Empty)
            {
                this.DPIBoxX.Text = "100";
            }
            else
            {
                int typedValue;
                if (!int.TryParse(this.DPIBoxX.Text, out typedValue) || typedValue < 100)
                {
                    this.DPIBoxX.Text = "100";
                }
            }
            // The text now always parses as an int of at least 100, so Convert.ToInt32 succeeds.
            // With Steps 50, "1234" becomes 1250.
            var result = this.calulateChangedValue(Convert.ToInt32(this.DPIBoxX.Text));
            ((MouseDPIModel)this.DataContext).X = Convert.ToInt32(result);
            // The model is set before the slider, so singleTickSlider_ValueChanged sees no
            // difference and the handler call below makes the single write.
            this.singleTickSlider.Value = ((MouseDPIModel)this.DataContext).X;
            this.DPIBoxX.Text = ((MouseDPIModel)this.DataContext).X.ToString();
            this.singleUIWithoutStage_PropertyChanged(null, new PropertyChangedEventArgs("X"));
        }

        /// <summary>
        /// Internal function to calculate steps.
        /// </summary>
        /// <param name="objValue">value received.</param>
        /// <returns>Return based on steps multiplier.</returns>
        private int calulateChangedValue(object objValue)
        {
            try
            {
                // Rounds toward positive infinity to a multiple of Limit.Steps, without clamping
                // to Minimum or Maximum. With Steps 100, 150 becomes 200 and -150 becomes -100.
                int step = ((MouseDPIModel)this.DataContext).Limit.Steps;
                // A blank value falls back to Limit.Minimum, which is then rounded like any other
                // input.
                if(string.IsNullOrWhiteSpace(objValue.ToString().Trim()))
                {
                    objValue = ((MouseDPIModel)this.DataContext).Limit.Minimum;
                }
                // With Steps 0 the division gives infinity or NaN, Convert.ToInt32 throws, and the
                // catch returns Minimum.
                return (Convert.ToInt32(Math.Ceiling(Convert.ToDouble(objValue) / step) * step));
            }
            catch(Exception)
            {
                // Any failure, such as a null value, text that is not a number, or a result beyond
                // int range, gives Limit.Minimum unrounded.
                return ((MouseDPIModel)this.DataContext).Limit.Minimum;
            }
        }

        /// <summary>
        /// Events raised whenever user hits enter or space bar.
        /// </summary>
        /// <param name="sender">Control.</param>
        /// <param name="e">Events arguments.</param>
        private void DPIBoxX_KeyUp(object sender, KeyEventArgs e)
        {
            // Return commits the same way as DPIBoxX_LostFocus, but parses the sender's text.
            if (e.Key == Key.Return)
            {
                if (this.DPIBoxX.Text == string.Empty)
                {
                    this.DPIBoxX.Text = "100";
                }
                else
                {
                    int typedValue;
                    if (!int.TryParse(((TextBox)sender).Text, out typedValue) || typedValue < 100)
                    {
                        this.DPIBoxX.Text = "100";
                    }
                }
                // Same rounding and ordering as in DPIBoxX_LostFocus, so the slider change makes
                // no extra write.
                var result = this.calulateChangedValue(Convert.ToInt32(this.DPIBoxX.Text));
                ((MouseDPIModel)this.DataContext).X = Convert.ToInt32(result);
                this.singleTickSlider.Value = ((MouseDPIModel)this.DataContext).X;
                this.DPIBoxX.Text = ((MouseDPIModel)this.DataContext).X.ToString();
                this.singleUIWithoutStage_PropertyChanged(null, new PropertyChangedEventArgs("X"));
            }
        }

        /// <summary>
        /// Events raised whenever user inputs any value.
        /// </summary>
        /// <param name="sender">Control.</param>
        /// <param name="e">Events arguments.</param>
        private void DPIBoxX_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var textBox = (TextBox)sender;
            // Tests the text as it would be after inserting the typed characters at the caret; a
            // failed match cancels the input.
            var fullText = textBox.Text.Insert(textBox.CaretIndex, e.Text);
            e.Handled = !this._numMatch.IsMatch(fullText);
        }

        /// <summary>
        /// Events raised whenever user hits space bar.
        /// </summary>
        /// <param name="sender">Control.</param>
        /// <param name="e">Events arguments.</param>
        private void DPIBoxX_KeyDown(object sender, KeyEventArgs e)
        {
            // Space does not reach PreviewTextInput in a WPF TextBox, so it is blocked here.
            // Return is marked handled here, while KeyUp performs the commit.
            if (e.Key == Key.Space || e.Key == Key.Return)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Events raised whenever user try to scroll Y or X slider.
        /// </summary>
        /// <param name="sender">Control</param>
        /// <param name="e">Event arguments.</param>
        private void Slider_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
        }
    }
}
