/*
 * A WPF user control that keeps the joystick mode on its JoystickModel data context in step with
 * two toggle buttons. Checking btnButtons or btnDirection writes BUTTON or DIRECTION to
 * JoystickModeProp. A property-change handler checks the matching button when that property
 * changes.
 */
namespace Ixtelin.Welbevia.ButtonAssignment {
    using Ixtelin.Welbevia.Model;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for JoystickControl.xaml
    /// </summary>
    public partial class JoystickControl : UserControl, BtnAssignmentScreenInterface {

        private Ixtelin.Welbevia.Model.JoystickModel objJoystickModel;

        public JoystickControl() {
            InitializeComponent();

            Loaded += JoystickControl_Loaded;
        }

        private void JoystickControl_Loaded(object sender, RoutedEventArgs e) {
            return;
        }

        /// <summary>
        /// Reacts only to JoystickModeProp; a mode other than BUTTON or DIRECTION leaves both
        /// buttons as they are. The cast assumes DataContext is a JoystickModel.
        /// </summary>
        private void JoystickControl_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            if (e.PropertyName == "JoystickModeProp") {
                Contract.MappingsLib.JoystickMode jMode = ((JoystickModel)DataContext).JoystickModeProp;

                if (jMode == Contract.MappingsLib.JoystickMode.BUTTON)
                    btnButtons.IsChecked = true;
                else if (jMode == Contract.MappingsLib.JoystickMode.DIRECTION)
                    btnDirection.IsChecked = true;
            }
        }

        /// <summary>
        /// Returns a new control on each call rather than this instance, so nothing set on this
        /// control carries over.
        /// </summary>
        public UserControl GetUiContent() {
            return new JoystickControl();
        }

        private void cmbJoystickDirections_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            return;
        }

        private void cmbJoystickButtons_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            return;
        }

        private void btnButtons_Checked(object sender, RoutedEventArgs e) {
            // A plain cast: a null DataContext gives null and is skipped below, but a DataContext
            // of another type throws.
            JoystickModel objJoystickModel = ((JoystickModel)DataContext);

            if (objJoystickModel != null)
                objJoystickModel.JoystickModeProp = Contract.MappingsLib.JoystickMode.BUTTON;
        }

        private void btnDirection_Checked(object sender, RoutedEventArgs e) {
            JoystickModel objJoystickModel = ((JoystickModel)DataContext);

            if (objJoystickModel != null)
                objJoystickModel.JoystickModeProp = Contract.MappingsLib.JoystickMode.DIRECTION;
        }
    }

}
