/*
 * Shows a delete warning panel when the bin icon is pressed and hides it again on cancel.
 */
using System.Windows;
using System.Windows.Input;

namespace Welbevia.Macros.Common.UserControls
{
    public partial class KeyBindsItem
    {
        public KeyBindsItem()
        {
            InitializeComponent();
        }
        
        private void BinIcon_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Handling the press keeps it from reaching parent elements.
            e.Handled = true;
            warningPanel.Visibility = Visibility.Visible;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            warningPanel.Visibility = Visibility.Collapsed;
        }
    }
}
