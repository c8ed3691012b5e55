using System.Windows.Controls;

namespace Welbevia.Macros.Common.UserControls.Icons
{
    /// <summary>
    /// Interaction logic for GroupIcon.xaml
    /// </summary>
    public partial class GroupIcon : UserControl
    {
        /// <summary>
        /// Only loads the icon's visual, which has no code behind it.
        /// </summary>
        public GroupIcon()
        {
            InitializeComponent();
        }
    }
}
