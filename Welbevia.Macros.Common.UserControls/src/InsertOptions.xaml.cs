/*
 * Handles mouse input for the insert menu and its group submenu. Hovering over Group, or releasing
 * the left button on it, opens PopupList only when macroListBox has items, and leaving both closes
 * it. Picking an item closes the Popup that hosts this control, and a list item also closes a
 * ContextMenu it is templated into. The wheel is turned into manual scrolling while the vertical
 * scroll bar is visible.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Welbevia.Macros.Common.Utilities;

namespace Welbevia.Macros.Common.UserControls
{
    /// <summary>
    /// Interaction logic for InsertOptions.xaml
    /// </summary>
    public partial class InsertOptions : UserControl
    {
        public InsertOptions()
        {
            InitializeComponent();
        }

        private void Group_MouseEnter(object sender, MouseEventArgs e)
        {
            if (macroListBox.HasItems) PopupList.IsOpen = true;
        }

        private void Group_MouseLeave(object sender, MouseEventArgs e)
        {
            // Both checks are needed because moving from Group into PopupList raises MouseLeave on
            // Group while the pointer is still over the submenu.
            if (!Group.IsMouseOver && !PopupList.IsMouseOver)
            {
                PopupList.IsOpen = false;

                // Ensure popup is closed on this objects parent
                if (Parent != null && Parent.GetType() == typeof(Popup) && !IsMouseOver)
                    (Parent as Popup).IsOpen = false;
            }
        }

        private void InsertOptionItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Close the main popup menu when selecting a non group item
            if(Parent != null && Parent.GetType() == typeof(Popup))
                (Parent as Popup).IsOpen = false; // Close the selection popup
        }

        private void Group_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (macroListBox.HasItems)
                PopupList.IsOpen = true;

            // Handled is set even when nothing opens, so the release never reaches handlers
            // further along the route.
            e.Handled = true;
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (scrollViewer.VerticalScrollBarVisibility == ScrollBarVisibility.Visible)
            {
                e.Handled = true;

                // Delta is positive when the wheel rolls away from the user, so subtracting it
                // scrolls up: at offset 300 a delta of 120 gives 180.
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
            }
        }

        private void InsertOptionItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Close the popup menu when selecting a popup list item
            var popup = Parent as Popup;
            if (popup != null)
            {
                popup.IsOpen = false;
                e.Handled = true;
            }

            var menu = TemplatedParent as ContextMenu;
            if (menu != null)
            {
                menu.IsOpen = false;
                e.Handled = true;
            }
        }
    }
}
