/*
 * Shows the HelpBtnTooltip popup to the right of helpBtn while the pointer is over it or a mouse
 * button is released on it, and hides it when the pointer leaves.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Ixtelin.Welbevia.AudioEnhancementControl
{
    public partial class AudioEnhancementControl : UserControl
    {
        public AudioEnhancementControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The mouse-up handler repeats these three assignments, so placement changes must be made
        /// in both.
        /// </summary>
        private void helpBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = PlacementMode.Right;
        }

        private void helpBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            HelpBtnTooltip.IsOpen = false;
        }

        private void helpBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = PlacementMode.Right;
        }
    }
}
