/*
 * MacroListMenuBar is a UserControl whose constructor only calls InitializeComponent, which loads
 * its element tree from the XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Welbevia.Macros.Common.Utilities;

namespace Welbevia.Macros.Common.UserControls
{
    /// <summary>
    /// Interaction logic for MacroListMenuBar.xaml
    /// </summary>
    public partial class MacroListMenuBar : UserControl
    {
        public MacroListMenuBar()
        {
            InitializeComponent();
        }
    }
}
