/*
 * A WPF user control whose code-behind only opens a tooltip to the right of its help button on
 * hover or click, and closes it when the pointer leaves.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtelin.Welbevia.AudioPropertiesControl {
    public partial class AudioPropertiesControl : UserControl {
        public AudioPropertiesControl() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Hovering opens the tooltip anchored to helpBtn, on its right side.
        /// </summary>
        private void helpBtn_MouseEnter(object sender, MouseEventArgs e) {
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
        }

        /// <summary>
        /// A tooltip opened by a click also closes here when the pointer leaves.
        /// </summary>
        private void helpBtn_MouseLeave(object sender, MouseEventArgs e) {
            HelpBtnTooltip.IsOpen = false;
        }

        /// <summary>
        /// Reopens the tooltip after a mouse release over the button, even if it was closed
        /// meanwhile.
        /// </summary>
        private void helpBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
        }
    }
}
