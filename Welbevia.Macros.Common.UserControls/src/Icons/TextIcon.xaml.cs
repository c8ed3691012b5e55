using System.Windows.Controls;

namespace Welbevia.Macros.Common.UserControls.Icons
{
    /// <summary>
    /// Interaction logic for TextIcon.xaml
    /// </summary>
    public partial class TextIcon : UserControl
    {
        /// <summary>
        /// Only loads the icon's visual, which has no code behind it.
        /// </summary>
        public TextIcon()
        {
            InitializeComponent();
        }
    }
}
