/*
 * MacroEventSubList's constructor only runs InitializeComponent, which creates the control's
 * elements from its XAML at construction time.
 */
using System.Windows;
using System.Windows.Controls;
using Welbevia.Macros.Common.Utilities;

namespace Welbevia.Macros.Common.UserControls
{
    /// <summary>
    /// Interaction logic for MacroEventSubList.xaml
    /// </summary>
    public partial class MacroEventSubList : UserControl
    {
        public MacroEventSubList()
        {
            InitializeComponent();
        }
    }
}
