/*
 * Code-behind for a WPF user control that loads its XAML layout when constructed and can also
 * serve as button-assignment screen content itself.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtelin.Welbevia.Model;

namespace Ixtelin.Welbevia.ButtonAssignment
{
    /// <summary>
    /// Interaction logic for WindowsShortCuts.xaml
    /// </summary>
    public partial class WindowsShortCuts : UserControl, BtnAssignmentScreenInterface
    {
        //Variables
        WindowsShortcutsModel objWindowsShortcutsModel;

        public WindowsShortCuts()
        {
            InitializeComponent();
        }
        public UserControl GetUiContent()
        {
            // Builds a new control on every call, so nothing set on this instance carries over to
            // what the caller gets.
            return new WindowsShortCuts();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
