/*
 * MacroMenuBar is a UserControl whose constructor only calls InitializeComponent, so its elements
 * are built from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Welbevia.Macros.Common.Utilities;

namespace Welbevia.Macros.Common.UserControls
{
    /// <summary>
    /// Interaction logic for MacroMenuBar.xaml
    /// </summary>
    public partial class MacroMenuBar : UserControl
    {
        public MacroMenuBar()
        {
            InitializeComponent();
        }
    }
}
