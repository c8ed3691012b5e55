/*
 * Code-behind for a WPF user control whose whole visual content comes from its paired XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welbevia.Macros.Common.UserControls.Icons
{
    /// <summary>
    /// Interaction logic for ImportExportIcon.xaml
    /// </summary>
    public partial class ImportExportIcon : UserControl
    {
        public ImportExportIcon()
        {
            InitializeComponent();
        }
    }
}
