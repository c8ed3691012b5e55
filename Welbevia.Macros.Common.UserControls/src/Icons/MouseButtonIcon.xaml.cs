using System.Windows.Controls;

namespace Welbevia.Macros.Common.UserControls.Icons
{
    /// <summary>
    /// Interaction logic for MouseButtonIcon.xaml
    /// </summary>
    public partial class MouseButtonIcon : UserControl
    {
        /// <summary>
        /// Only loads the icon's visual, which has no code behind it.
        /// </summary>
        public MouseButtonIcon()
        {
            InitializeComponent();
        }
    }
}
