using System.Windows.Controls;

namespace Welbevia.Macros.Common.UserControls.Icons
{
    /// <summary>
    /// Interaction logic for AddIcon.xaml
    /// </summary>
    public partial class AddIcon : UserControl
    {
        /// <summary>
        /// Only loads the icon's visual, which has no code behind it.
        /// </summary>
        public AddIcon()
        {
            InitializeComponent();
        }
    }
}
