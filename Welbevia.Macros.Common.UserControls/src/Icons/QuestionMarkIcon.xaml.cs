/*
 * A user control without code behavior: the constructor just loads the visual content its XAML
 * markup describes.
 */
using System.Windows.Controls;

namespace Welbevia.Macros.Common.UserControls.Icons
{
    /// <summary>
    /// Interaction logic for QuestionMarkIcon.xaml
    /// </summary>
    public partial class QuestionMarkIcon : UserControl
    {
        public QuestionMarkIcon()
        {
            InitializeComponent();
        }
    }
}
