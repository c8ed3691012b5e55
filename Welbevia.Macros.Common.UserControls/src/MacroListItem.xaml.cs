/*
 * Lets a macro's displayed name be renamed in place and shows a delete warning. Clicking the name
 * copies it into an edit box and reveals the editing panel. The tick icon or Return commits the
 * edit, while the cross icon or focus loss on the main grid closes the panel without committing.
 * Each visibility change of the editing panel is reported through InternalEvents.
 */
using Welbevia.Macros.Common.Utilities;
using System.Windows;
using System.Windows.Input;

namespace Welbevia.Macros.Common.UserControls
{    
    /// <summary>
    /// Represents MacroListItem UserControl.
    /// </summary>
    public partial class MacroListItem
    {
        public MacroListItem()
        {
            InitializeComponent();
        }

        private void NameTextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            nameTextBox.Text = nameTextBlock.Text;
            editingPanel.Visibility = Visibility.Visible;
            // Focusing and selecting all lets typing replace the old name at once.
            Keyboard.Focus(nameTextBox);
            nameTextBox.SelectAll();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            warningPanel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Handle PreviewMouseLeftButtonDown Event for BinIcon.
        /// </summary>
        private void BinIcon_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            warningPanel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Handle PreviewMouseLeftButtonDown Event for TickIcon.
        /// </summary>
        private void TickIcon_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            // The check trims but the assignment does not: "Run" against "Run " leaves the name
            // unchanged, while " Go" is stored with its space.
            if (nameTextBlock.Text != nameTextBox.Text.Trim())
            {
                nameTextBlock.Text = nameTextBox.Text;
            }
            editingPanel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Handle PreviewMouseLeftButtonDown Event for CrossIcon.
        /// </summary>
        private void CrossIcon_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            editingPanel.Visibility = Visibility.Collapsed;
        }

        private void nameTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Return commits exactly like the tick icon; other keys pass through to the box.
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                if (nameTextBlock.Text != nameTextBox.Text.Trim())
                {
                    nameTextBlock.Text = nameTextBox.Text;
                }
                editingPanel.Visibility = Visibility.Collapsed;
            }
        }

        private void mainGrid_LostFocus(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            editingPanel.Visibility = Visibility.Collapsed;
        }

        private void editingPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Sends true when the panel's Visibility is Visible and false otherwise, on every
            // change of its effective visibility.
            InternalEvents.MacroListItemEditing(editingPanel.Visibility == Visibility.Visible);
        }
    }
}
