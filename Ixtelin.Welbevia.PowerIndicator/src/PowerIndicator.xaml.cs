/*
 * A WPF user control that shows and edits a device's power indicator settings: one color plus
 * on/off states for a mouse indicator and a mat indicator. SetAndLoadDevice, also reached through
 * OnLoad, fetches the stored settings through PowerIndicatorClient. It copies them into a
 * PowerIndicatorModel data context on the dispatcher thread, then into the color picker and two
 * check boxes. Check box clicks and picker color changes go back out through UpdateIndicator,
 * which packs the picker color and the model flags into one object and sends it on a background
 * task.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Ixtelin.Welbevia.Common;
using System.Threading.Tasks;
using Ixtelin.Welbevia.Logging;

namespace Ixtelin.Welbevia.PowerIndicator
{
    /// <summary>
    /// Interaction logic for PowerIndicator.xaml
    /// </summary>
    public partial class PowerIndicator : UserControl
    {
        #region PublicProperties
       
        /// <summary>
        /// Assigned from the application's active profile in OnLoad.
        /// </summary>
        public Contract.Common.Profile GetSetProfile { get; set; }
        #endregion

        #region PrivateMembers
        
        /// <summary>
        /// Device whose settings are read and written; taken from the application settings at
        /// construction, replaced by SetAndLoadDevice, and converted by UpdateIndicator to address
        /// the write.
        /// </summary>
        DeviceInfo objDevice;                
        PowerIndicatorClient objPowerIndicatorClient;
        private DeviceEventsClient dec;
        /// <summary>
        /// True between Loaded and Unloaded; picker color changes are only sent to the device while
        /// this is true.
        /// </summary>
        private bool m_OnLoaded = false;
        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="Ixtelin.Welbevia.PowerIndicator.PowerIndicator"/> class.
        /// </summary>
        public PowerIndicator()
        {
            InitializeComponent();
            objPowerIndicatorClient = new PowerIndicatorClient();
            objDevice = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice;
            // These handlers only toggle m_OnLoaded.
            this.Loaded += PowerIndicatorControl_Loaded;
            this.Unloaded += PowerIndicatorControl_UnLoaded;
            // Lets the control hook PropertyChanged on each PowerIndicatorModel it is given.
            DataContextChanged += PowerIndicator_DataContextChanged;
        }

        private async void PowerIndicatorControl_Loaded(object sender, RoutedEventArgs e)
        {

            m_OnLoaded = true;
           
        }

        private async void PowerIndicatorControl_UnLoaded(object sender, RoutedEventArgs e)
        {
            m_OnLoaded = false;
        }

        /// <summary>
        /// Re-reads the current device from the application settings, so it can load a different
        /// device than the one captured in the constructor.
        /// </summary>
        public async Task OnLoad()
        {
            GetSetProfile = ApplicationSetting._instance.ActiveProfile;
            await SetAndLoadDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);
        }


        public async Task SetAndLoadDevice(DeviceInfo objDevice)
        {
            try
            {
                // Stored before the fetch, so later writes from UpdateIndicator target this device
                // even when the fetch throws.
                this.objDevice = objDevice;
                var powerIndicatorObj = await objPowerIndicatorClient.GetByDeviceHandle(objDevice.Handle);
                // Model and control updates are marshalled onto the control's dispatcher thread,
                // whatever thread the await resumed on.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // Any other data context discards the fetched values. Convert.ToBoolean turns
                    // a numeric state of 0 into false and any other value into true, matching the
                    // 1 and 0 that UpdateIndicator writes.
                    if (DataContext != null && DataContext is Ixtelin.Welbevia.Model.PowerIndicatorModel)
                    {
                        ((Ixtelin.Welbevia.Model.PowerIndicatorModel)DataContext).Color1 = Color.FromArgb(powerIndicatorObj.Color.Alpha, powerIndicatorObj.Color.Red, powerIndicatorObj.Color.Green, powerIndicatorObj.Color.Blue);
                        ((Ixtelin.Welbevia.Model.PowerIndicatorModel)DataContext).IsMouseIndicatorChecked = Convert.ToBoolean(powerIndicatorObj.MouseIndicatorState);
                        ((Ixtelin.Welbevia.Model.PowerIndicatorModel)DataContext).IsMouseMatIndicatorChecked = Convert.ToBoolean(powerIndicatorObj.MatIndicatorState);
                        // The controls are filled from the model by hand here, not through
                        // bindings.
                        UpdateControlsBinding();
                    }
               
                }));
            }
            catch (Exception ex)
            {
                // Errors from the fetch or from the dispatched update are logged with the device
                // name and swallowed, so the returned task still completes normally.
                RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
           
        }

        /// <summary>
        /// Casts DataContext directly, so callers must first check that it is a
        /// PowerIndicatorModel.
        /// </summary>
        private void UpdateControlsBinding()
        {
            ColorPicker1.Color = ((Ixtelin.Welbevia.Model.PowerIndicatorModel)DataContext).Color1;
            MouseCheckBox.IsChecked = ((Ixtelin.Welbevia.Model.PowerIndicatorModel)DataContext).IsMouseIndicatorChecked;
            MatCheckBox.IsChecked = ((Ixtelin.Welbevia.Model.PowerIndicatorModel)DataContext).IsMouseMatIndicatorChecked;
        }

        #endregion

        #region Private Methods

        private void helpBtn_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            HelpDetails();
        }
      
        private void helpBtn_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {

            // Entering the help button or releasing the mouse over it opens the tooltip; leaving
            // closes it.
            HelpBtnTooltip.IsOpen = false;
        }
      
        private void helpBtn_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            HelpDetails();
        }


        private void HelpDetails()
        {
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            // Shows the tooltip to the left of the help button.
            HelpBtnTooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Left;
        }


        /// <summary>
        /// The model flag is updated from the check box first, because UpdateIndicator reads the
        /// flags from the model, not from the boxes.
        /// </summary>
        private void MouseIndicatorCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext != null && DataContext is Ixtelin.Welbevia.Model.PowerIndicatorModel)
            {
                ((Ixtelin.Welbevia.Model.PowerIndicatorModel)DataContext).IsMouseIndicatorChecked = (bool)MouseCheckBox.IsChecked;
                UpdateIndicator();
            }
        }

        private void MatIndicatorCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext != null && DataContext is Ixtelin.Welbevia.Model.PowerIndicatorModel)
            {
                ((Ixtelin.Welbevia.Model.PowerIndicatorModel)DataContext).IsMouseMatIndicatorChecked = (bool)MatCheckBox.IsChecked;
                UpdateIndicator();
            }
        }

        /// <summary>
        /// The color itself is not stored in the model; UpdateIndicator reads it straight from the
        /// picker.
        /// </summary>
        private void breathingColorPicker1_ColorChanged(object sender, CustomColorControl.CustomColorPicker.ColorSelectedEventArgs e)
        {

            if (DataContext != null && DataContext is Ixtelin.Welbevia.Model.PowerIndicatorModel)
            {
                if (m_OnLoaded == true)
                {
                    UpdateIndicator();

                }
            }
           

        }

        /// <summary>
        /// Sends the full state on every change: a color change also resends both flags. For
        /// example, mouse checked and mat unchecked give states 1 and 0. Casts DataContext without
        /// checking it, so callers test it first.
        /// </summary>
        private void UpdateIndicator()
        {
            Contract.DedicatedMatPowerIndicatorLib.DedicatedMatPowerIndicator powerIndicatorObj = new Contract.DedicatedMatPowerIndicatorLib.DedicatedMatPowerIndicator();
            powerIndicatorObj.Device = UtilityFunctions.ConvertDevice(objDevice);
            Contract.Common.RzColor rzColor = new Contract.Common.RzColor();
            rzColor.Red = ColorPicker1.Color.R;
            rzColor.Green = ColorPicker1.Color.G;
            rzColor.Blue = ColorPicker1.Color.B;
            rzColor.Alpha = ColorPicker1.Color.A;
            powerIndicatorObj.Color = rzColor;
            if (((Ixtelin.Welbevia.Model.PowerIndicatorModel)DataContext).IsMouseIndicatorChecked)
            {
                powerIndicatorObj.MouseIndicatorState = 1;
            }
            else
            {
                powerIndicatorObj.MouseIndicatorState = 0;
            }

            if (((Ixtelin.Welbevia.Model.PowerIndicatorModel)DataContext).IsMouseMatIndicatorChecked)
            {
                powerIndicatorObj.MatIndicatorState = 1;
            }
            else
            {
                powerIndicatorObj.MatIndicatorState = 0;
            }

            // The object is fully built on the UI thread before the task starts. Set then runs on
            // the thread pool without being awaited, so the UI does not wait for it and nothing
            // here observes its exceptions.
            Task.Run(() =>
            {
                objPowerIndicatorClient.Set(powerIndicatorObj);    
            });
        }


      
        void PowerIndicator_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Requires the exact model type; a subclass would not be hooked, unlike the is checks
            // used elsewhere.
            if(DataContext != null && DataContext.GetType() == typeof(Ixtelin.Welbevia.Model.PowerIndicatorModel))
            {
                ((Ixtelin.Welbevia.Model.PowerIndicatorModel)DataContext).PropertyChanged += PowerIndicator_PropertyChanged;
            }
        }

        void PowerIndicator_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only ShowColor is handled; it enables or disables the color picker.
            if(e.PropertyName == "ShowColor")
            {
                ColorPicker1.IsEnabled = ((Ixtelin.Welbevia.Model.PowerIndicatorModel)DataContext).ShowColor;
            }
        }  


        #endregion

    }
}
