using System.Windows;
using System.Windows.Controls;

namespace Welbevia.Macros.Common.UserControls.Icons
{
    /// <summary>
    /// Interaction logic for DotsIcon.xaml
    /// </summary>
    public partial class DotsIcon : UserControl
    {
        /// <summary>
        /// Builds the layout from DotsIcon.xaml, so the DotsButton canvas exists only after this
        /// call returns.
        /// </summary>
        public DotsIcon()
        {
            InitializeComponent();
        }
    }
}
