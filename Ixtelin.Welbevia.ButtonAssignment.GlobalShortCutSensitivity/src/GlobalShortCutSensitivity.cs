using Contract.Common;
using Contract.DPIStagesLib;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Ixtelin.Welbevia.ButtonAssignment
{
    /// <summary>
    /// Class RzSensitivityTypeUI.
    /// Implements the <see cref="Ixtelin.Welbevia.Model.BtnAssignmentScreenInterface" />
    /// </summary>
    /// <seealso cref="Ixtelin.Welbevia.Model.BtnAssignmentScreenInterface" />
    public class RzSensitivityTypeUI : BtnAssignmentScreenInterface
    {
        /// <summary>
        /// The panel
        /// </summary>
        GlobalShortCutSensitivityType _Panel;
        /// <summary>
        /// Initializes a new instance of the <see cref="RzSensitivityTypeUI"/> class.
        /// </summary>
        public RzSensitivityTypeUI()
        {
            _Panel = new GlobalShortCutSensitivityType();
        }
        /// <summary>
        /// Gets the content of the UI.
        /// </summary>
        /// <returns>UserControl.</returns>
        public UserControl GetUiContent()
        {
            return this._Panel;
        }
    }

    /// <summary>
    /// Class GlobalShortCutSensitivityType.
    /// Implements the <see cref="System.Windows.Controls.UserControl" />
    /// Implements the <see cref="Ixtelin.Welbevia.Model.BtnAssignmentScreenInterface" />
    /// Implements the <see cref="System.Windows.Markup.IComponentConnector" />
    /// </summary>
    /// <seealso cref="System.Windows.Controls.UserControl" />
    /// <seealso cref="Ixtelin.Welbevia.Model.BtnAssignmentScreenInterface" />
    /// <seealso cref="System.Windows.Markup.IComponentConnector" />
    public partial class GlobalShortCutSensitivityType : UserControl, Ixtelin.Welbevia.Model.BtnAssignmentScreenInterface
    {
        /// <summary>
        /// Gets or sets the device data source.
        /// </summary>
        /// <value>The device data source.</value>
        public ThreadSafeObservableCollection<ClientDevice> DEVICEDATASOURCE
        {
            get;
            set;
        }

        /// <summary>
        /// The object limit client
        /// </summary>
        DPILimitsControllerClient objLimitClient;

        /// <summary>
        /// The object mouse DPI model
        /// </summary>
        Ixtelin.Welbevia.Model.MouseDPIModel objMouseDPIModel;

        /// <summary>
        /// Gets the get mouse DPI model.
        /// </summary>
        /// <value>The get mouse DPI model.</value>
        public Ixtelin.Welbevia.Model.MouseDPIModel GetMouseDPIModel
        {
            get { return this.objMouseDPIModel; }
        }

        /// <summary>
        /// The object backend limit
        /// </summary>
        Contract.DPILimitsLib.DPILimits objBackendLimit = new Contract.DPILimitsLib.DPILimits();
        
        /// <summary>
        /// The object stages client
        /// </summary>
        DPIStagesControllerClient objStagesClient;

        /// <summary>
        /// The object backend stages list local
        /// </summary>
        DPIStages objBackendStagesListLocal;

        /// <summary>
        /// The device detection client
        /// </summary>
        private DeviceDetectionClient _deviceDetectionClient;

        /// <summary>
        /// DeviceEventsClient
        /// </summary>
        private DeviceEventsClient _deviceEventsClient;

        /// <summary>
        /// The tab menu view model
        /// </summary>
        private TabMenuVM objTabMenuVM;


        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalShortCutSensitivityType"/> class.
        /// </summary>
        public GlobalShortCutSensitivityType()
        {
            objLimitClient = new DPILimitsControllerClient();
            this.InitializeComponent();

            objMouseDPIModel = new Ixtelin.Welbevia.Model.MouseDPIModel();
            // Limits are fetched for the current device's handle; Convert.ToInt32 rounds any
            // fractional value to the nearest integer and throws OverflowException if it is out of
            // Int32 range.
            objBackendLimit = objLimitClient.GetByDeviceHandle(Common.ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Handle);
            objMouseDPIModel.Limit.Maximum = Convert.ToInt32(objBackendLimit.Maximum);
            objMouseDPIModel.Limit.Minimum = Convert.ToInt32(objBackendLimit.Minimum);
            objMouseDPIModel.Limit.Steps = Convert.ToInt32(objBackendLimit.Step);
            this.DataContextChanged += SensitivityType_DataContextChanged;

            objMouseDPIModel.IsKeyMapping = true;

            // These product IDs hide the X/Y controls by default; a device instance found below
            // overrides this choice either way.
            if (Common.ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Product_ID == 0x63
                || Common.ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Product_ID == 0x61
                || Common.ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Product_ID == 0x62
                || Common.ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Product_ID == 106)
            {
                objMouseDPIModel.XYVisible = false;
            }
            else
            {
                objMouseDPIModel.XYVisible = true;
            }

            DeviceInstance objDeviceInstance = DeviceHelper.GetDeviceInstance(Common.UtilityFunctions.ConvertDevice(Common.ApplicationSetting.GetApplicationSettingInstance().CurrentDevice));
            // When the helper returns an instance, its XYVisible value wins over the product-ID
            // rule above.
            if (objDeviceInstance != null)
            {
                objMouseDPIModel.XYVisible = objDeviceInstance.XYVisible;
            }
            objStagesClient = new DPIStagesControllerClient();
            // The DPI control must have its flag and data context set before LoadData fills the
            // stage list, so both views describe the same device.
            DPIControl.isLoadFromKeyMapping = false;
            DPIControl.DataContext = objMouseDPIModel;


            LoadData();

            // The device collection is created before the detection client is given it, so it must
            // exist at this point.
            DEVICEDATASOURCE = new ThreadSafeObservableCollection<ClientDevice>();
            _deviceDetectionClient = new DeviceDetectionClient(DEVICEDATASOURCE);

            _deviceEventsClient = DeviceEventsClient.getInstance();
            //To Trigger when Device Detection Component received Device Plugin  information
            _deviceDetectionClient.OnDeviceLoaded += new DeviceDetectionClient.OnDeviceEvent(OnDevicePlugin);

            //To Trigger when Device Detection Component received Device PlugOut information
            _deviceDetectionClient.OnDeviceRemoved += new DeviceDetectionClient.OnDeviceEvent(OnDevicePlugout);


            objTabMenuVM = new TabMenuVM();

            //get all devices for the desktop

            _deviceDetectionClient.Start();

            // The device combo box binds to the view model's plugin list, shows each Name and
            // yields ProductID as the selected value.
            ddlDevicesList.ItemsSource = objTabMenuVM.GetAllPlugins;
            ddlDevicesList.DisplayMemberPath = "Name";
            ddlDevicesList.SelectedValuePath = "ProductID";

        }

        /// <summary>
        /// Loads the limits.
        /// </summary>
        public void LoadLimits()
        {
            // Repeats the constructor's setup for the current device: a new model and new clients
            // replace the old ones and the stage list is reloaded.
            objLimitClient = new DPILimitsControllerClient();
            this.InitializeComponent();

            objMouseDPIModel = new Ixtelin.Welbevia.Model.MouseDPIModel();
            objBackendLimit = objLimitClient.GetByDeviceHandle(Common.ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Handle);
            objMouseDPIModel.Limit.Maximum = Convert.ToInt32(objBackendLimit.Maximum);
            objMouseDPIModel.Limit.Minimum = Convert.ToInt32(objBackendLimit.Minimum);
            objMouseDPIModel.Limit.Steps = Convert.ToInt32(objBackendLimit.Step);
            // Each call subscribes the handler again, so after n calls one DataContext change runs
            // it n + 1 times.
            this.DataContextChanged += SensitivityType_DataContextChanged;

            objMouseDPIModel.IsKeyMapping = true;

            if (Common.ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Product_ID == 0x63
                || Common.ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Product_ID == 0x61
                || Common.ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Product_ID == 0x62
                || Common.ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Product_ID == 106)
            {
                objMouseDPIModel.XYVisible = false;
            }
            else
            {
                objMouseDPIModel.XYVisible = true;
            }

            DeviceInstance objDeviceInstance = DeviceHelper.GetDeviceInstance(Common.UtilityFunctions.ConvertDevice(Common.ApplicationSetting.GetApplicationSettingInstance().CurrentDevice));
            if (objDeviceInstance != null)
            {
                objMouseDPIModel.XYVisible = objDeviceInstance.XYVisible;
            }
            objStagesClient = new DPIStagesControllerClient();
            DPIControl.isLoadFromKeyMapping = false;
            DPIControl.DataContext = objMouseDPIModel;


            LoadData();
        }

        
    /// <summary>
    /// Called when [device plugout].
    /// </summary>
    /// <param name="device">The device.</param>
    private void OnDevicePlugout(Device device)
        {
            Dispatcher.InvokeAsync(() =>
            {
            });
        }

        /// <summary>
        /// Called when [device plugin].
        /// </summary>
        /// <param name="device">The device.</param>
        private void OnDevicePlugin(Device device)
        {
            try
            {

                // UI collections may only be changed on the UI thread; the try/catch covers only
                // the scheduling, not exceptions thrown inside the queued work.
                Dispatcher.InvokeAsync(() =>
                {
                    int iCount = 0;
                    Model.PluginModel objPluginModel = new Model.PluginModel();
                    Model.PluginModel objPlugin = new Model.PluginModel();
                    objPlugin.Name = device.Name;
                    objPlugin.PluginCode = "Ixtelin.MambaChroma.UI";
                    objPlugin.ProductID = device.Product_ID;
                    objPlugin.EditionID = device.Edition_ID;
                    objPlugin.Handle = device.Handle;
                    objPlugin.Layout = device.Layout;
                    objPlugin.SerialNumber = device.Serial_Number;
                    objPlugin.VendorID = device.Vendor_ID;
                    objPlugin.Type = device.Type.ToString();
                    DeviceHelper.GetDeviceInstance(device);
                    if (objPlugin != null)
                    {
                        iCount++;
                    }

                    Model.PluginTypeModel objPluginModelList = new Model.PluginTypeModel();
                    objPluginModelList.Type = device.Type.ToString();
                    objPluginModelList.Count = iCount;
                    objPluginModelList.DeviceCollection = new System.Collections.ObjectModel.ObservableCollection<Model.PluginModel>();
                    objPluginModelList.DeviceCollection.Add(objPlugin);
                    // The newest device type goes at index 0, and the flat list is rebuilt from
                    // the type list so its order follows that list.
                    objTabMenuVM.GetPluginTypeList.Insert(0, objPluginModelList);
                    objTabMenuVM.GetAllPlugins.Clear();
                    foreach (Model.PluginTypeModel objPluginTypeModel in objTabMenuVM.GetPluginTypeList)
                    {
                        foreach (Model.PluginModel p in objPluginTypeModel.DeviceCollection)
                        {
                            p.PluginCategory = "DEVICES";
                            objTabMenuVM.GetAllPlugins.Add(p);
                        }
                    }
                    // Selecting index 0 picks the first device of the most recently inserted type.
                    ddlDevicesList.SelectedIndex = 0;
                });
            }
            catch (Exception objException)
            {
            }
        }

        /// <summary>
        /// Handles the DataContextChanged event of the SensitivityType control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void SensitivityType_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Only an exact SensitivityModel is accepted; a subclass or any other type leaves the
            // DPI model unchanged.
            if (this.DataContext != null && this.DataContext.GetType() == typeof(Ixtelin.Welbevia.Model.SensitivityModel))
            {
                objMouseDPIModel.IsXYSensitivity = ((Ixtelin.Welbevia.Model.SensitivityModel)this.DataContext).Stage.IsXYSensitivityEnabled;
                objMouseDPIModel.X = ((Ixtelin.Welbevia.Model.SensitivityModel)this.DataContext).Stage.XValue;
                objMouseDPIModel.Y = ((Ixtelin.Welbevia.Model.SensitivityModel)this.DataContext).Stage.YValue;

                // Setting null first forces the DPI control to see a DataContext change even
                // though the same model instance is assigned again.
                DPIControl.DataContext = null;
                DPIControl.DataContext = objMouseDPIModel;
            }
        }

        /// <summary>
        /// Loads the UI data with model data.
        /// </summary>
        /// <param name="Stages">The stages.</param>
        public void LoadData(Ixtelin.Welbevia.Model.MouseDPIModel Stages)
        {
            List<DPIStagesString> DPIStrList = new List<DPIStagesString>();
            int iStageCount = 1;
            foreach (Ixtelin.Welbevia.Model.SensitivityStages objDPIStage in Stages.Stages)
            {
                string strDPIString = string.Empty;
                DPIStagesString objDPIStageString = new DPIStagesString();
                // Unlike the backend overload, inactive stages still advance the counter, so
                // labels follow each stage's position in Stages; with stages 1 and 3 active, the
                // list shows Stage1 and Stage3.
                if (objDPIStage.IsActive == true)
                {
                    string strStage = "Stage" + iStageCount;
                    string strStageVal = (string)(Application.Current.TryFindResource(strStage));
                    if (objDPIStage.IsXYSensitivity == false)
                    {
                        strDPIString = strStageVal + " - " + objDPIStage.X.ToString();
                        objDPIStageString.DPIString = strDPIString;
                        DPIStrList.Add(objDPIStageString);
                    }
                    else
                    {
                        strDPIString = strStageVal + " - X:" + objDPIStage.X.ToString() + " Y:" + objDPIStage.Y.ToString();
                        objDPIStageString.DPIString = strDPIString;
                        DPIStrList.Add(objDPIStageString);
                    }
                }
                iStageCount++;
            }
            // A new list is assigned rather than updating the old one, so the list box always
            // rebuilds from scratch.
            lstBoxSensitivityStages.ItemsSource = DPIStrList;
        }

        /// <summary>
        /// Loads the UI data with backend.
        /// </summary>
        public void LoadData()
        {
            List<DPIStagesString> DPIStrList = new List<DPIStagesString>();
            // Reads the stages of the current device from the backend each time, replacing the
            // cached copy held in objBackendStagesListLocal.
            objBackendStagesListLocal = objStagesClient.GetByDeviceHandle(Common.ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Handle);
            // Only active stages are listed, and they are numbered consecutively from 1, so an
            // inactive stage in the middle does not leave a gap in the labels.
            var ActiveStages = from P in objBackendStagesListLocal.Stages where P.Active == true select P;

            int iStageCount = 1;
            foreach (var objDPIStage in ActiveStages)
            {
                string strDPIString = string.Empty;
                DPIStagesString objDPIStageString = new DPIStagesString();
                // The label comes from an application resource keyed "Stage1", "Stage2" and so on;
                // a missing key makes TryFindResource return null, and the text then starts with "
                // - ".
                string strStage = "Stage" + iStageCount.ToString();
                string strStageVal = (string)(Application.Current.TryFindResource(strStage));
                // A stage that is not independent shows one value, for example "Stage 1 - 800"; an
                // independent stage shows both axes, for example "Stage 1 - X:800 Y:1200".
                if (objDPIStage.Independent == false)
                {
                    strDPIString = strStageVal + " - " + objDPIStage.X.ToString();
                    objDPIStageString.DPIString = strDPIString;
                    DPIStrList.Add(objDPIStageString);
                }
                else
                {
                    strDPIString = strStageVal + " - X:" + objDPIStage.X.ToString() + " Y:" + objDPIStage.Y.ToString();
                    objDPIStageString.DPIString = strDPIString;
                    DPIStrList.Add(objDPIStageString);
                }
                iStageCount++;
            }
            lstBoxSensitivityStages.ItemsSource = DPIStrList;
        }

        /// <summary>
        /// Handles the SelectionChanged event of the ComboBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first added item is read; a deselection with no added item leaves
            // visibility as it was.
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                if (Common.ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
                {
                    // Comparison is ordinal and case-sensitive against the English dictionary
                    // entry; First() throws InvalidOperationException if a key is absent, so every
                    // key tested here must exist in EnglishDictionary.
                    if (((Model.SensitivityType)e.AddedItems[0]).Type ==
                        ((Common.ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary).Where(x => x.Key == "Sensitivity_Stage_Up").First()).Value
                        ||
                        ((Model.SensitivityType)e.AddedItems[0]).Type ==
                        ((Common.ApplicationSetting.GetApplicationSettingInstance().
                            EnglishDictionary).Where(x => x.Key == "Sensitivity_Stage_Down").First()).Value
                        ||
                        ((Model.SensitivityType)e.AddedItems[0]).Type ==
                        ((Common.ApplicationSetting.GetApplicationSettingInstance().
                            EnglishDictionary).Where(x => x.Key == "Cycle_Up_Sensitivity_Stages").First()).Value
                        ||
                        ((Model.SensitivityType)e.AddedItems[0]).Type ==
                        ((Common.ApplicationSetting.GetApplicationSettingInstance().
                            EnglishDictionary).Where(x => x.Key == "Cycle_Down_Sensitivity_Stages").First()).Value

                        )
                    {
                        // Hidden rather than Collapsed keeps the layout slot, so the panel does
                        // not resize when switching between the stage list and the clutch control.
                        lstBoxSensitivityStages.Visibility = System.Windows.Visibility.Visible;
                        DPIControl.Visibility = System.Windows.Visibility.Hidden;
                    }
                    else if (((Model.SensitivityType)e.AddedItems[0]).Type ==
                        ((Common.ApplicationSetting.GetApplicationSettingInstance().
                            EnglishDictionary).Where(x => x.Key == "Sensitivity_Clutch").First()).Value)
                    {
                        DPIControl.Visibility = System.Windows.Visibility.Visible;
                        lstBoxSensitivityStages.Visibility = System.Windows.Visibility.Hidden;
                    }
                    else
                    {
                        // Any action other than the four stage actions or the clutch hides both
                        // controls.
                        lstBoxSensitivityStages.Visibility = System.Windows.Visibility.Hidden;
                        DPIControl.Visibility = System.Windows.Visibility.Hidden;
                    }

                }
                else
                {

                    // Non-English cultures compare upper-cased text from OthersDictionary, so the
                    // match ignores case; a null Type or dictionary value throws on ToUpper, and a
                    // missing key makes First() throw.
                    if (((Model.SensitivityType)e.AddedItems[0]).Type.ToUpper() ==
                      ((Common.ApplicationSetting.GetApplicationSettingInstance().
                          OthersDictionary).Where(x => x.Key == "Sensitivity_Stage_Up").First()).Value.ToUpper()
                      ||
                      ((Model.SensitivityType)e.AddedItems[0]).Type.ToUpper() ==
                      ((Common.ApplicationSetting.GetApplicationSettingInstance().
                          OthersDictionary).Where(x => x.Key == "Sensitivity_Stage_Down").First()).Value.ToUpper()
                      ||
                      ((Model.SensitivityType)e.AddedItems[0]).Type.ToUpper() ==
                      ((Common.ApplicationSetting.GetApplicationSettingInstance().
                          OthersDictionary).Where(x => x.Key == "Cycle_Up_Sensitivity_Stages").First()).Value.ToUpper()
                      ||
                      ((Model.SensitivityType)e.AddedItems[0]).Type.ToUpper() ==
                    ((Common.ApplicationSetting.GetApplicationSettingInstance().
                        OthersDictionary).Where(x => x.Key == "Cycle_Down_Sensitivity_Stages").First()).Value.ToUpper()

                      )
                    {
                        lstBoxSensitivityStages.Visibility = System.Windows.Visibility.Visible;
                        DPIControl.Visibility = System.Windows.Visibility.Hidden;
                    }
                    else if (((Model.SensitivityType)e.AddedItems[0]).Type.ToUpper() ==
                        ((Common.ApplicationSetting.GetApplicationSettingInstance().
                            OthersDictionary).Where(x => x.Key == "Sensitivity_Clutch").First()).Value.ToUpper())
                    {
                        DPIControl.Visibility = System.Windows.Visibility.Visible;
                        lstBoxSensitivityStages.Visibility = System.Windows.Visibility.Hidden;
                    }
                    else
                    {
                        lstBoxSensitivityStages.Visibility = System.Windows.Visibility.Hidden;
                        DPIControl.Visibility = System.Windows.Visibility.Hidden;
                    }

                }
            }
        }

        /// <summary>
        /// Handles the DragCompleted event of the DPISlider control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void DPISlider_DragCompleted(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Handles the PreviewMouseWheel event of the DPISlider control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseWheelEventArgs"/> instance containing the event data.</param>
        private void DPISlider_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
        }

        /// <summary>
        /// Handles the DragStarted event of the DPISlider control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void DPISlider_DragStarted(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        
        /// <summary>
        /// Gets the content of the UI.
        /// </summary>
        /// <returns>UserControl.</returns>
        public UserControl GetUiContent()
        {
            // Returns a fresh panel rather than this one, so each call again runs the
            // constructor's backend and device-detection setup.
            return new GlobalShortCutSensitivityType();
        }

        /// <summary>
        /// Handles the Unchecked event of the isXY control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void isXY_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Handles the Checked event of the isXY control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void isXY_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Handles the MouseDown event of the lblSensitivity control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void lblSensitivity_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            // Assumes the main window holds a TabControl named "tbPluginSubMenu" with at least two
            // items; otherwise a null reference or an out-of-range index throws.
            TabControl tabP = UtilityFunctions.FindElementByName<TabControl>(Application.Current.MainWindow, "tbPluginSubMenu");
            TabItem ti = (TabItem)(tabP.Items[1]);
            tabP.SelectedItem = (TabItem)(tabP.Items[1]);
            // Marking the event handled stops it from routing further after switching to the
            // second tab.
            e.Handled = true;

        }
    }

    /// <summary>
    /// Class DPIStagesString.
    /// Implements the <see cref="Ixtelin.Welbevia.Common.ObservableObjectModel" />
    /// </summary>
    /// <seealso cref="Ixtelin.Welbevia.Common.ObservableObjectModel" />
    internal class DPIStagesString : ObservableObjectModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DPIStagesString"/> class.
        /// </summary>
        public DPIStagesString()
        {
        }

        /// <summary>
        /// The DPI string
        /// </summary>
        private string dpiString;
        /// <summary>
        /// Gets or sets the DPI string.
        /// </summary>
        /// <value>The DPI string.</value>
        public string DPIString
        {
            get
            {
                return this.dpiString;
            }

            set
            {
                // The change notification is raised only when the text actually differs, and it
                // carries both old and new values.
                if (this.dpiString != value)
                {
                    string oldValue = this.dpiString;
                    this.dpiString = value;
                    this.OnPropertyChanged("DPIString", oldValue, value);
                }
            }
        }
    }
}
