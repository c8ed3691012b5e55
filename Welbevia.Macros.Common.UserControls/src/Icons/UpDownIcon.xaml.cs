/*
 * Wraps a XAML-defined WPF user control, loading its markup when constructed and adding no further
 * behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welbevia.Macros.Common.UserControls.Icons
{
    /// <summary>
    /// Interaction logic for UpDownIcon.xaml
    /// </summary>
    public partial class UpDownIcon : UserControl
    {
        public UpDownIcon()
        {
            InitializeComponent();
        }
    }
}
