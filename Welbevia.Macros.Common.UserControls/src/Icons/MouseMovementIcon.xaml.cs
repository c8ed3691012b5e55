/*
 * A user control with no logic of its own: its constructor only builds the content its XAML
 * defines.
 */
using System.Windows.Controls;

namespace Welbevia.Macros.Common.UserControls.Icons
{
    /// <summary>
    /// Interaction logic for MouseMovementIcon.xaml
    /// </summary>
    public partial class MouseMovementIcon : UserControl
    {
        public MouseMovementIcon()
        {
            InitializeComponent();
        }
    }
}
