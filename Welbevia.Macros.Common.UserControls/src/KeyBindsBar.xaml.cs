/*
 * Code-behind for a user control that only loads its XAML layout and holds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welbevia.Macros.Common.UserControls
{
    /// <summary>
    /// Interaction logic for KeyBindsBar.xaml
    /// </summary>
    public partial class KeyBindsBar : UserControl
    {
        public KeyBindsBar()
        {
            InitializeComponent();
        }
    }
}
