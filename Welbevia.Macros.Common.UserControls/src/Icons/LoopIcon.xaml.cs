using System.Windows.Controls;

namespace Welbevia.Macros.Common.UserControls.Icons
{
    /// <summary>
    /// Interaction logic for LoopIcon.xaml
    /// </summary>
    public partial class LoopIcon : UserControl
    {
        /// <summary>
        /// Only loads the icon's visual, which has no code behind it.
        /// </summary>
        public LoopIcon()
        {
            InitializeComponent();
        }
    }
}
