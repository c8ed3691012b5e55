/*
 * WPF user control for the mouse-function screen, with layout loaded from its XAML, that can also
 * act as its own screen provider.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtelin.Welbevia.ButtonAssignment;
using Ixtelin.Welbevia.Model;

using MouseFunctionModel = Ixtelin.Welbevia.Model.MouseFunctionModel;

namespace Ixtelin.Welbevia.ButtonAssignment
{
    /// <summary>
    /// Interaction logic for MouseFunction.xaml
    /// </summary>
    public partial class MouseFunction : UserControl, BtnAssignmentScreenInterface
    {
        private Model.MouseFunctionModel objMouseFunctionModel;
        public MouseFunction()
        {
            // Loads the XAML-defined layout and named elements.
            InitializeComponent();
        }

        public UserControl GetUiContent()
        {
            // Each call builds a new control, not this instance.
            return new MouseFunction();

        }


        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {


        }


    }
}
