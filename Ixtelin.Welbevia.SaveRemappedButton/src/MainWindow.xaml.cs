/*
 * Acts as a modal choice dialog. Each button handler stores "Save", "DontSave" or "Cancel" in the
 * public result field, sets DialogResult to true and closes the window. Callers read result after
 * ShowDialog returns. Pressing the left mouse button anywhere on the window lets the user drag it.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace Ixtelin.Welbevia.SaveRemappedButton
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Stays empty until a button handler assigns the chosen action.
        /// </summary>
        public string result = "";
        public MainWindow()
        {
            result = string.Empty;
            InitializeComponent();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            result = "Cancel";
            // Cancel also sets true, so only result tells the choices apart.
            this.DialogResult = true;
            this.Close();
            e.Handled = true;
        }

        private void btnPopupReturn_Click(object sender, RoutedEventArgs e)
        {
            result = "Cancel";
            this.DialogResult = true;
            this.Close();
            e.Handled = true;
        }
        private void btnPopupDontSave_Click(object sender, RoutedEventArgs e)
        {
            result = "DontSave";
            this.DialogResult = true;
            this.Close();
            e.Handled = true;
        }
        private void btnPopupSave_Click(object sender, RoutedEventArgs e)
        {
            result = "Save";
            this.DialogResult = true;
            this.Close();
            e.Handled = true;
        }


        private void SaveRemappedButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // WPF's DragMove throws unless the left button is pressed, hence this check.
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }
    }
}
