/*
 * Drives a popup window where choosing an entry in a combo box swaps in the matching assignment
 * control and a fresh model for it. The selection handler reads the label text of the chosen item
 * and passes it to a factory, which builds the control. It also passes the same text to TestDDl,
 * which maps it to a new model instance. The model goes through the GetSetObjIBaseModel setter,
 * which copies it into another new instance and makes that copy the DataContext of
 * ButtonAssignmentContent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Ixtelin.Welbevia.ButtonAssignmentPopup {
    /// <summary>
    /// MainWindow
    /// </summary>
    public partial class MainWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        /// <summary>
        /// Becomes the DataContext of BtnAssignmentText in the constructor.
        /// </summary>
        private Ixtelin.Welbevia.Model.ButtonModel objButtonModel;

        private Ixtelin.Welbevia.Model.ButtonAssignmentModel objButtonAssignmentModel;

        /// <summary>
        /// Backing field for GetSetObjIBaseModel. It is written only by that property's setter, so
        /// it always holds the setter's own copy and not the caller's object.
        /// </summary>
        private Ixtelin.Welbevia.Model.IBaseModel getSetObjIBaseModel;

        /// <summary>
        /// MainWindow Constructor
        /// </summary>
        public MainWindow()
        {
            // Must run first: BtnAssignmentText and ButtonAssignmentContent come from the markup
            // and are not set until this call returns.
            this.InitializeComponent();

            // Both fields are still null at this point in a new window, so both models are created
            // here.
            if (this.objButtonModel == null)
            {
                this.objButtonModel = new Welbevia.Model.ButtonModel();
            }

            if (this.objButtonAssignmentModel == null)
            {
                this.objButtonAssignmentModel = new Welbevia.Model.ButtonAssignmentModel();
            }

            this.BtnAssignmentText.DataContext = this.objButtonModel;
        }

        /// <summary>
        /// The getter returns the stored copy. The setter dispatches on the value's exact runtime
        /// type and copies the listed properties into a new instance of that type.
        /// </summary>
        public Welbevia.Model.IBaseModel GetSetObjIBaseModel
        {
            get
            {
                return this.getSetObjIBaseModel;
            }
            set
            {
                // GetType() is compared for equality, so a subclass of any of these models matches
                // no branch. A null value throws here, before any state changes.
                if (value.GetType() == typeof(Welbevia.Model.DefaultModel))
                {
                    this.getSetObjIBaseModel = (new Welbevia.Model.DefaultModel());
                    (this.getSetObjIBaseModel as Welbevia.Model.DefaultModel).DefaultKey = (value as Welbevia.Model.DefaultModel).DefaultKey;
                }
                else if (value.GetType() == typeof(Welbevia.Model.KeyboardFunctionModel))
                {
                    this.getSetObjIBaseModel = (new Welbevia.Model.KeyboardFunctionModel());
                    (this.getSetObjIBaseModel as Welbevia.Model.KeyboardFunctionModel).RebindKeyTo = (value as Welbevia.Model.KeyboardFunctionModel).RebindKeyTo;
                }
                else if (value.GetType() == typeof(Welbevia.Model.MouseFunctionModel))
                {
                    this.getSetObjIBaseModel = (new Welbevia.Model.MouseFunctionModel());
                    (this.getSetObjIBaseModel as Welbevia.Model.MouseFunctionModel).Functions = (value as Welbevia.Model.MouseFunctionModel).Functions;
                    (this.getSetObjIBaseModel as Welbevia.Model.MouseFunctionModel).SelectedFunction = (value as Welbevia.Model.MouseFunctionModel).SelectedFunction;
                }
                else if (value.GetType() == typeof(Welbevia.Model.SensitivityModel))
                {
                    // The Stage values are copied one at a time into the new instance's own Stage.
                    // This relies on a freshly constructed SensitivityModel already having a
                    // non-null Stage.
                    this.getSetObjIBaseModel = (new Welbevia.Model.SensitivityModel());
                    (this.getSetObjIBaseModel as Welbevia.Model.SensitivityModel).SensitivityTypes = (value as Welbevia.Model.SensitivityModel).SensitivityTypes;
                    (this.getSetObjIBaseModel as Welbevia.Model.SensitivityModel).SelectedType = (value as Welbevia.Model.SensitivityModel).SelectedType;
                    (this.getSetObjIBaseModel as Welbevia.Model.SensitivityModel).Stage.IsXYSensitivityEnabled = (value as Welbevia.Model.SensitivityModel).Stage.IsXYSensitivityEnabled;
                    (this.getSetObjIBaseModel as Welbevia.Model.SensitivityModel).Stage.XValue = (value as Welbevia.Model.SensitivityModel).Stage.XValue;
                    (this.getSetObjIBaseModel as Welbevia.Model.SensitivityModel).Stage.YValue = (value as Welbevia.Model.SensitivityModel).Stage.YValue;
                    (this.getSetObjIBaseModel as Welbevia.Model.SensitivityModel).SensitivityStages = (value as Welbevia.Model.SensitivityModel).SensitivityStages;
                }
                else if (value.GetType() == typeof(Welbevia.Model.MacrosConfigrationModel))
                {
                    this.getSetObjIBaseModel = (new Welbevia.Model.MacrosConfigrationModel());
                    (this.getSetObjIBaseModel as Welbevia.Model.MacrosConfigrationModel).PlaybackOptions = (value as Welbevia.Model.MacrosConfigrationModel).PlaybackOptions;
                    (this.getSetObjIBaseModel as Welbevia.Model.MacrosConfigrationModel).SelectedPlybackOption = (value as Welbevia.Model.MacrosConfigrationModel).SelectedPlybackOption;
                    (this.getSetObjIBaseModel as Welbevia.Model.MacrosConfigrationModel).SelectedMacro = (value as Welbevia.Model.MacrosConfigrationModel).SelectedMacro;
                }
                else if (value.GetType() == typeof(Welbevia.Model.LaunchProgramsModel))
                {
                    this.getSetObjIBaseModel = (new Welbevia.Model.LaunchProgramsModel());
                    (this.getSetObjIBaseModel as Welbevia.Model.LaunchProgramsModel).ProgramPath = (value as Welbevia.Model.LaunchProgramsModel).ProgramPath;
                    (this.getSetObjIBaseModel as Welbevia.Model.LaunchProgramsModel).SiteAddress = (value as Welbevia.Model.LaunchProgramsModel).SiteAddress;
                }
                else if (value.GetType() == typeof(Welbevia.Model.MultimediaModel))
                {
                    this.getSetObjIBaseModel = (new Welbevia.Model.MultimediaModel());
                    (this.getSetObjIBaseModel as Welbevia.Model.MultimediaModel).MultimediaFunctions = (value as Welbevia.Model.MultimediaModel).MultimediaFunctions;
                    (this.getSetObjIBaseModel as Welbevia.Model.MultimediaModel).SelectedFunction = (value as Welbevia.Model.MultimediaModel).SelectedFunction;
                }
                else if (value.GetType() == typeof(Welbevia.Model.Windows8CharmsModel))
                {
                    this.getSetObjIBaseModel = (new Welbevia.Model.Windows8CharmsModel());
                    (this.getSetObjIBaseModel as Welbevia.Model.Windows8CharmsModel).CharmsList = (value as Welbevia.Model.Windows8CharmsModel).CharmsList;
                    (this.getSetObjIBaseModel as Welbevia.Model.Windows8CharmsModel).SelectedCharm = (value as Welbevia.Model.Windows8CharmsModel).SelectedCharm;
                }
                else if (value.GetType() == typeof(Welbevia.Model.WindowsShortcutsModel))
                {
                    this.getSetObjIBaseModel = (new Welbevia.Model.WindowsShortcutsModel());
                    (this.getSetObjIBaseModel as Welbevia.Model.WindowsShortcutsModel).ShortcutsList = (value as Welbevia.Model.WindowsShortcutsModel).ShortcutsList;
                    (this.getSetObjIBaseModel as Welbevia.Model.WindowsShortcutsModel).SelectedShortcut = (value as Welbevia.Model.WindowsShortcutsModel).SelectedShortcut;
                }

                // Runs even when no branch matched. In that case the field keeps its previous
                // model, and that model is assigned as DataContext again.
                this.ButtonAssignmentContent.DataContext = this.GetSetObjIBaseModel;
            }
        }

        /// <summary>
        /// Uses the selected item's label text as the single key for both the control factory and
        /// the model switch in TestDDl.
        /// </summary>
        private void ddlBtnAssignment_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Items that are not ComboBoxItem give null here and are ignored. The cast of
                // sender assumes the handler is attached only to a ComboBox.
                System.Windows.Controls.ComboBoxItem objItem = (sender as System.Windows.Controls.ComboBox).SelectedItem as System.Windows.Controls.ComboBoxItem;
                if (objItem != null)
                {
                    // Expects the item content to be a StackPanel whose second child (index 1) is
                    // the TextBlock holding the label. A different layout throws, and the catch
                    // below handles it.
                    Welbevia.Model.BtnAssignmentScreenInterface objUserControl = Welbevia.ButtonAssignment.ButtonAssignmentFactory.CreateandReturnObj(((objItem.Content as System.Windows.Controls.StackPanel).Children[1] as System.Windows.Controls.TextBlock).Text);

                    // Sets the model before the control is placed, so ButtonAssignmentContent
                    // already has a DataContext if the factory returns null.
                    this.TestDDl(((objItem.Content as System.Windows.Controls.StackPanel).Children[1] as System.Windows.Controls.TextBlock).Text);
                    if (objUserControl != null)
                    {
                        this.ButtonAssignmentContent.Content = objUserControl;
                         // Runs again after the new control is placed. It replaces the model with
                         // another fresh instance, so the control's inherited DataContext is that
                         // newest copy. For example, choosing "MACRO" ends with a new
                         // MacrosConfigrationModel bound.
                         this.TestDDl(((objItem.Content as System.Windows.Controls.StackPanel).Children[1] as System.Windows.Controls.TextBlock).Text);
                    }
                    else
                    {
                        // With no control, the area shows an empty string, and the model set by
                        // the call above stays in place.
                        this.ButtonAssignmentContent.Content = "";
                    }
                }
            }

            catch (System.Exception ex)
            {
                // Only an inner exception's message is written to debug output. An exception with
                // no inner exception is swallowed without a trace.
                if (ex.InnerException != null)
                {
                    System.Diagnostics.Debug.WriteLine(ex.InnerException.Message);
                }
            }
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Maps an exact, case-sensitive label to a new, empty model and hands it to the
        /// GetSetObjIBaseModel setter. The setter then copies it again. Each call therefore
        /// discards any edits made to the previous model.
        /// </summary>
        public void TestDDl(string cChoice)
        {
            switch (cChoice)
            {
                // These labels must match the TextBlock text exactly. Any difference in spelling
                // or case falls to the default branch.
                case ("DEFAULT"):
               
                    this.GetSetObjIBaseModel = new Welbevia.Model.DefaultModel();
                    break;

                case ("MOUSE FUNCTION"):
                  
                    this.GetSetObjIBaseModel = new Welbevia.Model.MouseFunctionModel();
                    break;

                case ("KEYBOARD FUNCTION"):
                  
                    this.GetSetObjIBaseModel = new Welbevia.Model.KeyboardFunctionModel();
                    break;

                case ("SENSITIVITY"):
               
                    this.GetSetObjIBaseModel = new Welbevia.Model.SensitivityModel();
                    break;

                case ("MACRO"):
                
                    this.GetSetObjIBaseModel = new Welbevia.Model.MacrosConfigrationModel();
                    break;

                case ("LAUNCH PROGRAME"):
                  
                    this.GetSetObjIBaseModel = new Welbevia.Model.LaunchProgramsModel();
                    break;

                case ("MULTIMEDIA"):
                   
                    this.GetSetObjIBaseModel = new Welbevia.Model.MultimediaModel();
                    break;

                case ("WINDOWS 8 CHARMS"):
                  
                    this.GetSetObjIBaseModel = new Welbevia.Model.Windows8CharmsModel();
                    break;

                case ("WINDOWS SHORTCUTS"):
                   
                    this.GetSetObjIBaseModel = new Welbevia.Model.WindowsShortcutsModel();
                    break;

                // INTERDEVICE, SWITCH PROFILE and DISABLE skip the setter. The previous model and
                // DataContext stay bound to whatever control the factory placed.
                case ("INTERDEVICE"):
                    break;

                case ("SWITCH PROFILE"):
                    break;

                case ("DISABLE"):
                    break;
                // Any label not listed above, including an empty one, gets a new DefaultModel.
                default:
                    this.GetSetObjIBaseModel = new Welbevia.Model.DefaultModel();
                    break;
            }
        }
    }
}
