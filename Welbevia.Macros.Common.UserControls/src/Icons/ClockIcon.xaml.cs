using System.Windows.Controls;

namespace Welbevia.Macros.Common.UserControls.Icons
{
    /// <summary>
    /// Interaction logic for ClockIcon.xaml
    /// </summary>
    public partial class ClockIcon : UserControl
    {
        /// <summary>
        /// Only loads the icon's visual, which has no code behind it.
        /// </summary>
        public ClockIcon()
        {
            InitializeComponent();
        }
    }
}
