/*
 * Lets the user choose left- or right-handed mouse use with two radio buttons and reports the
 * choice through the SetMouseUseMode event, with true meaning right-handed and false meaning
 * left-handed. SetMouseUseValue works the other way: it sets the buttons from a given mode without
 * raising the event. The help button's tooltip opens to its right when the pointer enters the
 * button or a mouse button is released over it, and closes when the pointer leaves.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtelin.Welbevia.MouseUseControl
{
    /// <summary>
    /// Interaction logic for MouseUseControl.xaml
    /// </summary>
    public partial class MouseUseControl : UserControl
    {
        public delegate void SetMouseUseModeEvent(bool mode);
        public event SetMouseUseModeEvent SetMouseUseMode;
        public MouseUseControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs the update through the control's dispatcher so callers on other threads can use it,
        /// and waits until the UI thread has applied it.
        /// </summary>
        public void SetMouseUseValue(bool mode)
        {
            this.Dispatcher.Invoke(
            new Action(
            () =>
            {
                this.leftHandedRB.IsChecked = !mode;
                this.rightHandedRB.IsChecked = mode;
            }));
        }

        private void HelpBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        private void helpBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
        }

        private void helpBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            HelpBtnTooltip.IsOpen = false;
        }

        private void helpBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
        }

        private void leftHandedRB_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Clicking the button that is already checked does nothing, so the event fires only
            // when the mode actually changes.
            if(!leftHandedRB.IsChecked.Value)
            {
                leftHandedRB.IsChecked = true;
                rightHandedRB.IsChecked = false;
                SetMouseUseMode?.Invoke(false);
            }
        }

        private void rightHandedRB_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!rightHandedRB.IsChecked.Value)
            {
                rightHandedRB.IsChecked = true;
                leftHandedRB.IsChecked = false;
                SetMouseUseMode?.Invoke(true);
            }
        }
    }
}
