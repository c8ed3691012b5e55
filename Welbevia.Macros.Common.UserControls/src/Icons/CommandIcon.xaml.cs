using System.Windows.Controls;

namespace Welbevia.Macros.Common.UserControls.Icons
{
    /// <summary>
    /// Interaction logic for CommandIcon.xaml
    /// </summary>
    public partial class CommandIcon : UserControl
    {
        /// <summary>
        /// Only loads the icon's visual, which has no code behind it.
        /// </summary>
        public CommandIcon()
        {
            InitializeComponent();
        }
    }
}
