/*
 * PropertyBar is a UserControl whose constructor only calls InitializeComponent, which builds its
 * elements from the XAML markup on construction.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Welbevia.Macros.Common.Utilities;

namespace Welbevia.Macros.Common.UserControls
{
    /// <summary>
    /// Interaction logic for PropertyBar.xaml
    /// </summary>
    public partial class PropertyBar : UserControl
    {
        public PropertyBar()
        {
            InitializeComponent();
        }
    }
}
