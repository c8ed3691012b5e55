/*
 * Partial class for a WPF user control whose appearance is declared entirely in the companion XAML
 * file.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welbevia.Macros.Common.UserControls.Icons
{
    /// <summary>
    /// Interaction logic for TickCrossIcon.xaml
    /// </summary>
    public partial class TickCrossIcon : UserControl
    {
        public TickCrossIcon()
        {
            InitializeComponent();
        }
    }
}
