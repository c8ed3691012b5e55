using System.Windows.Controls;

namespace Welbevia.Macros.Common.UserControls.Icons
{
    /// <summary>
    /// Interaction logic for PlayIcon.xaml
    /// </summary>
    public partial class PlayIcon : UserControl
    {
        /// <summary>
        /// Only loads the icon's visual, which has no code behind it.
        /// </summary>
        public PlayIcon()
        {
            InitializeComponent();
        }
    }
}
