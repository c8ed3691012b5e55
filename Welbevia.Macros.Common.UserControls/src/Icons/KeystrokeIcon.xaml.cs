using System.Windows.Controls;

namespace Welbevia.Macros.Common.UserControls.Icons
{
    /// <summary>
    /// Interaction logic for KeystrokeIcon.xaml
    /// </summary>
    public partial class KeystrokeIcon : UserControl
    {
        /// <summary>
        /// Only loads the icon's visual, which has no code behind it.
        /// </summary>
        public KeystrokeIcon()
        {
            InitializeComponent();
        }
    }
}
