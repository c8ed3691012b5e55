/*
 * Builds the WPF panel for a sensitivity button assignment. It reads the current device's DPI
 * limits and stage list from the DPILimits and DPIStages controller clients. It fills a
 * MouseDPIModel for the embedded DPIControl and lists the device's active stages as
 * DPIStagesString rows. The chosen sensitivity type decides which of the stage list, its label or
 * the DPI control is shown. The constructor does all backend loading, so each new SensitivityType
 * queries the current device again. A language change relabels the listed stages in place without
 * reloading them.
 */
using System;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.MouseDPIControl;
using Ixtelin.Welbevia.Model;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Contract.Common;
using Contract.DPILimitsLib;
using Contract.DPIStagesLib;
using System.Collections.Generic;

namespace Ixtelin.Welbevia.ButtonAssignment
{
    /// <summary>
    /// Class to generate the Sensitivity type custom UI in Both Profile and Device Screen.
    /// </summary>
    public class RzSensitivityTypeUI : BtnAssignmentScreenInterface
    {
        /// <summary>
        /// Created once in the constructor, so every GetUiContent call on this wrapper returns the
        /// same panel instance.
        /// </summary>
        private SensitivityType _Panel;

        public RzSensitivityTypeUI()
        {
            _Panel = new SensitivityType();
        }

        public UserControl GetUiContent()
        {
            return _Panel;
        }
    }

    /// <summary>
    /// Description for SensitivityType.
    /// </summary>
    public partial class SensitivityType : UserControl, BtnAssignmentScreenInterface
    {
        /// <summary>
        /// Only used in the constructor to fetch the current device's DPI limits.
        /// </summary>
        private DPILimitsControllerClient objLimitClient;

        /// <summary>
        /// Get Mouse DPI Model.
        /// </summary>
        public MouseDPIModel GetMouseDPIModel
        {
            get { return objMouseDPIModel; }
        }

        /// <summary>
        ///  Declaration of MouseDPIModel class Obj.
        /// </summary>
        MouseDPIModel objMouseDPIModel;

        /// <summary>
        /// Set Backend Limit while Initialize Clas
        /// </summary>
        private DPILimits objBackendLimit = new DPILimits();

        /// <summary>
        /// Must be created before LoadData runs, because the parameterless LoadData queries stages
        /// through this client.
        /// </summary>
        DPIStagesControllerClient objStagesClient;

        /// <summary>
        /// create Stage list from backend.
        /// </summary>
        private Contract.DPIStagesLib.DPIStages objBackendStagesListLocal;

        /// <summary>
        /// InitializeComponent must run before DPIControl and lstBoxSensitivityStages are touched.
        /// LoadData comes last because it needs objStagesClient.
        /// </summary>
        public SensitivityType()
        {
            objLimitClient = new DPILimitsControllerClient();

            InitializeComponent();
            objMouseDPIModel = new MouseDPIModel();

            // Replaces the empty DPILimits set in the field initializer with the limits for the
            // device currently selected in ApplicationSetting.
            objBackendLimit = objLimitClient.GetByDeviceHandle(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Handle);

            objMouseDPIModel.Limit.Maximum = Convert.ToInt32(objBackendLimit.Maximum);
            objMouseDPIModel.Limit.Minimum = Convert.ToInt32(objBackendLimit.Minimum);
            objMouseDPIModel.Limit.Steps = Convert.ToInt32(objBackendLimit.Step);
            this.Unloaded += SensitivityType_Unloaded;
            UtilityFunctions.LanguageChange += UtilityFunctions_LanguageChanged;
            this.DataContextChanged += SensitivityType_DataContextChanged;
            objMouseDPIModel.IsKeyMapping = true;
            // A few product IDs hide the separate X/Y controls and all others show them. This is
            // only a default, as the device-instance lookup below can override it.
            if (ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Product_ID == 99u || ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Product_ID == 97u || ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Product_ID == 98u || ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Product_ID == 106u)
            {
                objMouseDPIModel.XYVisible = false;
            }
            else
            {
                objMouseDPIModel.XYVisible = true;
            }


            // When a DeviceInstance is found, its XYVisible wins over the product-ID default. When
            // none is found, the default stays.
            DeviceInstance deviceInstance = DeviceHelper.GetDeviceInstance(UtilityFunctions.ConvertDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice));
            if (deviceInstance != null)
            {
                objMouseDPIModel.XYVisible = deviceInstance.XYVisible;
            }

            objStagesClient = new DPIStagesControllerClient();

            // Marks the control as used from key mapping and binds it to this panel's model before
            // any DataContext of the panel arrives.
            this.DPIControl.isLoadFromKeyMapping = true;
            this.DPIControl.DataContext = this.objMouseDPIModel;

            // Fills the stage list from the backend right away, so the list is populated before
            // any SensitivityModel DataContext is assigned.
            LoadData();

        }

        /// <summary>
        /// Only the language handler is detached here. The DataContextChanged handler stays
        /// attached to this control.
        /// </summary>
        private void SensitivityType_Unloaded(object sender, RoutedEventArgs e)
        {
            UtilityFunctions.LanguageChange -= UtilityFunctions_LanguageChanged;
        }

        /// <summary>
        /// Relabels each row already in the list in its current language. Non-DPIStagesString items
        /// are skipped.
        /// </summary>
        private void UtilityFunctions_LanguageChanged()
        {
            if (lstBoxSensitivityStages.Items != null)
            {
                foreach (var item in lstBoxSensitivityStages.Items)
                {
                    if (item is DPIStagesString)
                    {
                        (item as DPIStagesString).UpdateTranslations();
                    }
                }
            }
        }

        /// <summary>
        /// Reacts only when the new DataContext is exactly a SensitivityModel. A subclass, another
        /// type or null leaves the model untouched.
        /// </summary>
        private void SensitivityType_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(SensitivityModel))
            {
                // Copies the assigned stage's XY mode and X/Y values into the shared MouseDPIModel
                // that DPIControl shows.
                objMouseDPIModel.IsXYSensitivity = ((SensitivityModel)this.DataContext).Stage.IsXYSensitivityEnabled;
                objMouseDPIModel.X = ((SensitivityModel)this.DataContext).Stage.XValue;
                objMouseDPIModel.Y = ((SensitivityModel)this.DataContext).Stage.YValue;
                // The model instance does not change, so assigning it again alone would not raise
                // DataContextChanged. Clearing first makes DPIControl rebind and pick up the new
                // X/Y values.
                this.DPIControl.DataContext = null;
                this.DPIControl.DataContext = this.objMouseDPIModel;
            }
        }


        /// <summary>
        /// Method to load data in Textbox.
        /// </summary>
        /// <param name="Stages">Get the mouse DPI model.</param>
        public void LoadData(MouseDPIModel Stages)
        {
            // Builds the rows from a MouseDPIModel rather than the backend. Inactive stages add no
            // row but still advance Uiindex, so labels keep stage positions. For example, stages
            // inactive, active, active give "Stage2" and "Stage3".
            List<DPIStagesString> DPIStagesStringList = new List<DPIStagesString>();
            int Uiindex = 1;

            foreach (SensitivityStages stage in Stages.Stages)
            {
                string StringToAdd = string.Empty;
                DPIStagesString DPIStageToAdd = new DPIStagesString();

                if (stage.IsActive)
                {
                    // The key doubles as the resource lookup and the key UpdateTranslations uses
                    // later. TryFindResource returns null if missing, and concatenation then
                    // treats it as empty.
                    string MultiLanguageKey = "Stage" + Uiindex.ToString();
                    DPIStageToAdd.LanguageKey = MultiLanguageKey;
                    string sensitivityStageString = Application.Current.TryFindResource(MultiLanguageKey) as string;

                    if (!stage.IsXYSensitivity)
                    {
                        StringToAdd = sensitivityStageString + " - " + stage.X.ToString();
                        DPIStageToAdd.DPIString = StringToAdd;
                        DPIStagesStringList.Add(DPIStageToAdd);
                    }
                    else
                    {
                        StringToAdd = sensitivityStageString + " - " + "X:" + stage.X.ToString() + " " + "Y:" + stage.Y.ToString();
                        DPIStageToAdd.DPIString = StringToAdd;
                        DPIStagesStringList.Add(DPIStageToAdd);
                    }
                }

                // Incremented outside the IsActive check, unlike the index in the parameterless
                // LoadData.
                Uiindex++;
            }

            // Replaces the ItemsSource outright, so earlier rows and their translations are
            // dropped.
            this.lstBoxSensitivityStages.ItemsSource = DPIStagesStringList;
        }

        /// <summary>
        /// Method to load the active stages of the current device.
        /// </summary>
        public void LoadData()
        {
            // Loads stages for the current device from the backend, keeping only those whose
            // Active flag is true.
            List<DPIStagesString> DPIStagesStringList = new List<DPIStagesString>();



            // Cached in a field, though only the local ActiveDPIStages query reads it here.
            objBackendStagesListLocal = objStagesClient.GetByDeviceHandle(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Handle);


            // Deferred LINQ query, enumerated once by the loop below, in backend order.
            var ActiveDPIStages = objBackendStagesListLocal.Stages.Where(P => P.Active == true);
            int index = 1;
            foreach (var stage in ActiveDPIStages)
            {
                string StringToAdd = string.Empty;
                DPIStagesString DPIStageToAdd = new DPIStagesString();
                // Numbering counts only active stages. With stages active, inactive, active, the
                // rows read "Stage1" and "Stage2".
                string MultiLanguageKey = "Stage" + index.ToString();
                DPIStageToAdd.LanguageKey = MultiLanguageKey;
                string sensitivityStageString = Application.Current.TryFindResource(MultiLanguageKey) as string;

                // A stage not marked Independent shows only its X value, e.g. "Stage1 - 800". An
                // independent stage shows both axes, e.g. "Stage1 - X:800 Y:400".
                if (!stage.Independent)
                {
                    StringToAdd = sensitivityStageString + " - " + stage.X.ToString();
                    DPIStageToAdd.DPIString = StringToAdd;
                    DPIStagesStringList.Add(DPIStageToAdd);
                }
                else
                {
                    StringToAdd = sensitivityStageString + " - " + "X:" + stage.X.ToString() + " Y:" + stage.Y.ToString();
                    DPIStageToAdd.DPIString = StringToAdd;
                    DPIStagesStringList.Add(DPIStageToAdd);
                }

                index++;


            }

            this.lstBoxSensitivityStages.ItemsSource = DPIStagesStringList;
        }

        /// <summary>
        /// Method to Change the view of Page.
        /// </summary>
        /// <param name="sender">Get the Sender.</param>
        /// <param name="e">Selectin changed section.</param>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first newly selected item is examined. A cleared selection leaves
            // visibility unchanged.
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                // For en-US the selected Type is compared exactly against English strings. First()
                // throws if any of the looked-up keys is missing from the dictionary.
                if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
                {
                    if (((Model.SensitivityType)e.AddedItems[0]).Type == ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Sensitivity_Stage_Up").First().Value || ((Model.SensitivityType)e.AddedItems[0]).Type == ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Sensitivity_Stage_Down").First().Value || ((Model.SensitivityType)e.AddedItems[0]).Type == ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Cycle_Up_Sensitivity_Stages").First().Value || ((Model.SensitivityType)e.AddedItems[0]).Type == ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Cycle_Down_Sensitivity_Stages").First().Value)
                    {

                        this.lstBoxSensitivityStages.Visibility = Visibility.Visible;
                        this.lblSensitivity.Visibility = Visibility.Visible;
                        this.DPIControl.Visibility = Visibility.Hidden;
                    }
                    else if (((Model.SensitivityType)e.AddedItems[0]).Type == ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Sensitivity_Clutch").First().Value)
                    {
                        DPIControl.Visibility = Visibility.Visible;
                        this.lstBoxSensitivityStages.Visibility = Visibility.Hidden;
                        this.lblSensitivity.Visibility = Visibility.Hidden;


                    }
                    else
                    {
                        // Any other sensitivity type hides the stage list, its label and the DPI
                        // control.
                        this.lstBoxSensitivityStages.Visibility = Visibility.Hidden;
                        this.lblSensitivity.Visibility = Visibility.Hidden;
                        this.DPIControl.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    // For other cultures the comparison uses ToUpper on both sides, so case
                    // differences between the item text and OthersDictionary values still match.
                    if (((Model.SensitivityType)e.AddedItems[0]).Type.ToUpper() == ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Sensitivity_Stage_Up").First().Value.ToUpper() || ((Model.SensitivityType)e.AddedItems[0]).Type.ToUpper() == ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Sensitivity_Stage_Down").First().Value.ToUpper() || ((Model.SensitivityType)e.AddedItems[0]).Type.ToUpper() == ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Cycle_Up_Sensitivity_Stages").First().Value.ToUpper() || ((Model.SensitivityType)e.AddedItems[0]).Type.ToUpper() == ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Cycle_Down_Sensitivity_Stages").First().Value.ToUpper())
                    {
                        this.lstBoxSensitivityStages.Visibility = Visibility.Visible;
                        this.lblSensitivity.Visibility = Visibility.Visible;
                        this.DPIControl.Visibility = Visibility.Hidden;
                    }
                    else if (((Model.SensitivityType)e.AddedItems[0]).Type.ToUpper() == ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Sensitivity_Clutch").First().Value.ToUpper())
                    {
                        // The clutch option shows the DPI control and hides the stage list and
                        // label, mirroring the en-US branch.
                        DPIControl.Visibility = Visibility.Visible;
                        this.lstBoxSensitivityStages.Visibility = Visibility.Hidden;
                        this.lblSensitivity.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        this.lstBoxSensitivityStages.Visibility = Visibility.Hidden;
                        this.lblSensitivity.Visibility = Visibility.Hidden;
                        this.DPIControl.Visibility = Visibility.Hidden;
                    }
                }
            }

        }


        /// <summary>
        /// To change the DPI Value if slider Drag completed.
        /// </summary>
        /// <param name="sender">Get the sender object.</param>
        /// <param name="e">get the DragCompeleted.</param>
        private void DPISlider_DragCompleted(object sender, RoutedEventArgs e)
        {

        }


        /// <summary>
        /// To change the Slider Value if mouse Wheel change.
        /// </summary>
        /// <param name="sender">Get the sender object.</param>
        /// <param name="e">get the MouseWheel.</param>
        private void DPISlider_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
        }

        /// <summary>
        /// To change the Slider Value if slider Drag strated.
        /// </summary>
        /// <param name="sender">Get the sender object.</param>
        /// <param name="e">Get the MouseWheel.</param>
        private void DPISlider_DragStarted(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Get the Custom UI.
        /// </summary>
        /// <returns>return custom UI.</returns>
        public UserControl GetUiContent()
        {
            // Returns a fresh panel on each call, which reruns the constructor and its backend
            // queries. It does not return this instance.
            return new SensitivityType();
        }

        private void isXY_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        private void isXY_Checked(object sender, RoutedEventArgs e)
        {
        }


        /// <summary>
        /// Selects the second tab of the plugin sub menu when the button is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblSensitivity_MouseDown(object sender, RoutedEventArgs e)
        {
            // Searches the main window for a TabControl named "tbPluginSubMenu". The code below
            // needs it to exist and to have at least two items.
            TabControl tabControl = UtilityFunctions.FindElementByName<TabControl>(Application.Current.MainWindow, "tbPluginSubMenu");
            var test = (TabItem)tabControl.Items[1];
            // Index 1 is the second tab.
            tabControl.SelectedItem = (TabItem)tabControl.Items[1];

            // Marks the routed event handled so elements further along the route do not process
            // this click.
            e.Handled = true;
        }
        
    }

    /// <summary>
    /// One row of the stage list. It pairs the displayed text with the resource key used to relabel
    /// it.
    /// </summary>
    internal class DPIStagesString : ObservableObjectModel
    {
        private string dpiString;

        public string DPIString
        {
            get { return dpiString; }
            set
            {
                // Notification fires only on an actual change. Setting the same string raises no
                // PropertyChanged.
                if (dpiString != value)
                {
                    var oldValue = dpiString;
                    dpiString = value;
                    OnPropertyChanged("DPIString", oldValue, value);
                }
            }
        }
        private string languageKey;

        public string LanguageKey
        {
            get { return languageKey; }
            set
            {
                if (languageKey != value)
                {
                    var oldValue = languageKey;
                    languageKey = value;
                    OnPropertyChanged("LanguageKey", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Rows without a LanguageKey are left as they are. The displayed value part is kept and
        /// only the label before it is swapped.
        /// </summary>
        public void UpdateTranslations()
        {
            if (languageKey != null)
            {
                var oldValue = dpiString;
                // Keeps the text after the first hyphen and prefixes the newly found label. For
                // example, "Stage1 - 800" becomes the translated label plus " - 800". The field is
                // written directly and the change raised by hand, bypassing the setter's equality
                // check.
                dpiString = Application.Current.TryFindResource(languageKey)?.ToString() + " -" + dpiString.Split('-')[1];
                OnPropertyChanged("DPIString", oldValue, dpiString);
            }
        }
    }
}
