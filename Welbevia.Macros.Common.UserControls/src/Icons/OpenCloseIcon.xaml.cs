/*
 * Backs a WPF user control that has no logic of its own beyond loading its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welbevia.Macros.Common.UserControls.Icons
{
    /// <summary>
    /// Interaction logic for OpenCloseIcon.xaml
    /// </summary>
    public partial class OpenCloseIcon : UserControl
    {
        public OpenCloseIcon()
        {
            // Without this call the elements declared in the XAML are never created, so the
            // control would render empty.
            InitializeComponent();
        }
    }
}
