/*
 * Supplies the constructor for a XAML-defined WPF user control; it holds no state or event
 * handling.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welbevia.Macros.Common.UserControls.Icons
{
    /// <summary>
    /// Interaction logic for UndoRedoIcon.xaml
    /// </summary>
    public partial class UndoRedoIcon : UserControl
    {
        public UndoRedoIcon()
        {
            // Loads and connects the compiled XAML content.
            InitializeComponent();
        }
    }
}
