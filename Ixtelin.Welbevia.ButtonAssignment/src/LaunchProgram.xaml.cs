/*
 * Lets the user choose between launching a program or opening a website for a button, and copies
 * each choice into a LaunchProgramsModel read from DataContext. The two toggle buttons act as a
 * mutually exclusive pair, each enabling only its own input. The handlers cast DataContext
 * directly, so it must hold a LaunchProgramsModel before the user interacts.
 */
using Microsoft.Win32;
using Ixtelin.Welbevia.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtelin.Welbevia.ButtonAssignment
{
    /// <summary>
    /// Interaction logic for LaunchProgram.xaml
    /// </summary>
    public partial class LaunchProgram : UserControl, BtnAssignmentScreenInterface
    {
        public LaunchProgram()
        {
            InitializeComponent();
            // Both toggles start unchecked and every input starts disabled; only the checked
            // handlers enable an input.
            btnLaunchProgram.IsChecked = false;
            btnLaunchWebsite.IsChecked = false;

            FileNameTextBox.IsEnabled = false;
            WebSiteTextBox.IsEnabled = false;
            Folder.IsEnabled = false;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Applications (*.exe)|*.exe|All files (*.*)|*.*";

            // ShowDialog returns a nullable bool, so cancelling or closing the dialog leaves the
            // text box and model unchanged.
            if (openFileDialog.ShowDialog() == true)
            {
                // SafeFileName is the name without its folder, while FileName is the full path, so
                // the model receives both forms.
                FileNameTextBox.Text = openFileDialog.SafeFileName;

                ((LaunchProgramsModel)DataContext).ProgramPath = openFileDialog.SafeFileName;
                ((LaunchProgramsModel)DataContext).FileName = openFileDialog.FileName;
            }
        }

        private void btnLaunchWebsite_Checked(object sender, RoutedEventArgs e)
        {
            // Unchecking the other toggle keeps exactly one mode selected, and the model flags are
            // set to match.
            btnLaunchProgram.IsChecked = false;
            Folder.IsEnabled = false;
            WebSiteTextBox.IsEnabled = true;
            ((LaunchProgramsModel)this.DataContext).SelectedWebsite = true;
            ((LaunchProgramsModel)this.DataContext).SelectedProgram = false;
        }

        private void btnLaunchProgram_Checked(object sender, RoutedEventArgs e)
        {
            btnLaunchWebsite.IsChecked = false;
            Folder.IsEnabled = true;
            WebSiteTextBox.IsEnabled = false;
            ((LaunchProgramsModel)this.DataContext).SelectedWebsite = false;
            ((LaunchProgramsModel)this.DataContext).SelectedProgram = true;
        }

        public UserControl GetUiContent()
        {
            // Returns a new, separate control rather than this instance, so state and DataContext
            // set here are not carried over.
            return new LaunchProgram();
        }

        private void WebSiteTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Marking Enter as handled stops the key from travelling further up the element tree.
            if (e.Key == System.Windows.Input.Key.Enter)
                e.Handled = true;
        }

        private void WebSiteTextBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var source = ((TextBox)sender);
            source.SelectAll();
        }

        private void WebSiteTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The exact type check skips null and derived model types, unlike the direct casts
            // elsewhere.
            if (DataContext != null && DataContext.GetType() == typeof(LaunchProgramsModel))
            {
                ((LaunchProgramsModel)DataContext).SiteAddress = WebSiteTextBox.Text;
            }
        }
    }
}
