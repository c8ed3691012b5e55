/*
 * Code-behind for a WPF user control that shows a help tooltip to the right of a help button while
 * the pointer is over it or after a mouse release, and hides it when the pointer leaves.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Ixtelin.Welbevia.DolbyVirtualSpeakerControl
{
    /// <summary>
    /// Interaction logic for DolbyVirtualSpeakerControl.xaml
    /// </summary>
    public partial class DolbyVirtualSpeakerControl : UserControl
    {
        public DolbyVirtualSpeakerControl()
        {
            // Builds the markup-declared elements, including helpBtn and HelpBtnTooltip, which the
            // handlers below use.
            InitializeComponent();
        }

        private void helpBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            HelpBtnTooltip.IsOpen = true;
            // Anchors the tooltip to the button's right edge.
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = PlacementMode.Right;
        }

        private void helpBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            HelpBtnTooltip.IsOpen = false;
        }

        private void helpBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Repeats the hover logic so a mouse release on the button also opens the tooltip.
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = PlacementMode.Right;
        }        
    }
}
