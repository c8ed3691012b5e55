/*
 * Code-behind for a WPF user control whose help popup opens to the right of the help button on
 * hover or click and closes when the pointer leaves.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;


namespace Ixtelin.Welbevia.SubWooferVolumeLevelControl
{
    /// <summary>
    /// Interaction logic for SubwooferVolumeLevelControl.xaml
    /// </summary>
    public partial class SubWooferVolumeLevelControl : UserControl
    {
        public SubWooferVolumeLevelControl()
        {
            InitializeComponent();
        }

        private void helpBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            HelpBtnTooltip.IsOpen = true;
            // Target and placement are reassigned on each open, anchoring the popup to the
            // button's right side.
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = PlacementMode.Right;
        }

        private void helpBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            HelpBtnTooltip.IsOpen = false;
        }

        /// <summary>
        /// PreviewMouseUp tunnels, so this runs before the button handles the release.
        /// </summary>
        private void helpBtn_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = PlacementMode.Right;
        }
    }
}
