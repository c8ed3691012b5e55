/*
 * Exposes a boolean dependency property on a user control that shows or collapses a fixed group of
 * eight named device, profile, playback and assignment elements. Setting the value through the
 * wrapper makes WPF call the static change callback, which forwards the new value to an instance
 * method that updates each element's Visibility.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtelin.Welbevia.MacroPropertiesControl
{
    /// <summary>
    /// Interaction logic for PropertiesControl.xaml
    /// </summary>
    public partial class PropertiesControl : UserControl
    {
        public PropertiesControl()
        {
            // Creates the named elements from the XAML; the change handler uses them, so the
            // property must not be set before this runs.
            InitializeComponent();
        }

        #region IsVisble
        /// <summary>
        /// Defaults to true, and WPF invokes the callback only when the value changes, so the
        /// elements keep their XAML visibility until the property is first set to false.
        /// </summary>
        public static readonly DependencyProperty CanAddRowsProperty =
        DependencyProperty.Register("ShowTransparent", typeof(bool), typeof(PropertiesControl),
        new FrameworkPropertyMetadata(true, ShowTransparentPropertyChanged));

        public bool CanAddRows
        {
            get { return (bool)GetValue(CanAddRowsProperty); }
            set { SetValue(CanAddRowsProperty, value); }
        }

        private static void ShowTransparentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast assumes this property is only registered on PropertiesControl, which holds
            // because the owner type is fixed above.
            bool isIsEditValue = (bool)e.NewValue;
            ((PropertiesControl)d).OnCanAddRowsPropertyChanged(isIsEditValue);
        }

        /// <summary>
        /// False uses Collapsed, which also frees the elements' layout space, while true restores
        /// Visible for every element in the group.
        /// </summary>
        private void OnCanAddRowsPropertyChanged(bool isVisible) {
            if(isVisible == false){
                txtDevice.Visibility = Visibility.Collapsed;
                lblDeviceName.Visibility = Visibility.Collapsed;
                lblProfile.Visibility = Visibility.Collapsed;
                lblProfileName.Visibility = Visibility.Collapsed;
                lblPlayBack.Visibility = Visibility.Collapsed;
                cmbPlayBack.Visibility = Visibility.Collapsed;
                lblAssign.Visibility = Visibility.Collapsed;
                lblAssignName.Visibility = Visibility.Collapsed;

            }else{
                txtDevice.Visibility = Visibility.Visible;
                lblDeviceName.Visibility = Visibility.Visible;
                lblProfile.Visibility = Visibility.Visible;
                lblProfileName.Visibility = Visibility.Visible;
                lblPlayBack.Visibility = Visibility.Visible;
                cmbPlayBack.Visibility = Visibility.Visible;
                lblAssign.Visibility = Visibility.Visible;
                lblAssignName.Visibility = Visibility.Visible;
            }
        }
        #endregion
    }
}
