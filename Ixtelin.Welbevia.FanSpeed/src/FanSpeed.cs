/*
 * A WPF user control offering auto, low and high fan-speed choices plus a hover or click help
 * tooltip. Clicking an unselected choice selects it, clears the other two and raises
 * SetFunctionKeyMode with false for auto and true for low or high. SetFunctionKeyValue sets the
 * selection from outside without raising the event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtelin.Welbevia.FanSpeed
{
    /// <summary>
    /// Interaction logic for FanSpeed.xaml
    /// </summary>
    public partial class FanSpeed : UserControl
    {
        public delegate void SetFunctionKeyModeEvent(bool mode);
        /// <summary>
        /// Raised with ?. so no subscriber is needed; raised only on a user click that changes the
        /// selection.
        /// </summary>
        public event SetFunctionKeyModeEvent SetFunctionKeyMode;
        public FanSpeed()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Maps false to auto and true to low; highRB is left unchanged, and SetFunctionKeyMode is
        /// not raised.
        /// </summary>
        public void SetFunctionKeyValue(bool mode)
        {
            autoRB.IsChecked = !mode;
            lowRB.IsChecked = mode;
        }

        private void HelpBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        private void helpBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Left;
        }

        private void helpBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            HelpBtnTooltip.IsOpen = false;
        }

        private void helpBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {

            // A click opens the tooltip the same way as hovering, to the left of helpBtn.
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Left;

        }

        private void autoRB_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Clicking the already-selected choice does nothing, so the event is not raised again.
            if (!autoRB.IsChecked.Value)
            {
                autoRB.IsChecked = true;
                lowRB.IsChecked = false;
                highRB.IsChecked = false;
                SetFunctionKeyMode?.Invoke(false);
            }
        }

        private void lowRB_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!lowRB.IsChecked.Value)
            {
                lowRB.IsChecked = true;
                highRB.IsChecked = false;
                autoRB.IsChecked = false;
                SetFunctionKeyMode?.Invoke(true);
            }
        }

        private void highRB_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!highRB.IsChecked.Value)
            {
                highRB.IsChecked = true;
                lowRB.IsChecked = false;
                autoRB.IsChecked = false;
                // High reports the same true as low, so subscribers cannot tell the two apart.
                SetFunctionKeyMode?.Invoke(true);
            }
        }
    }
}
