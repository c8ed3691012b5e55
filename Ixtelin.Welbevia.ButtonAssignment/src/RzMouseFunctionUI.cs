/*
 * Wraps one MouseFunction panel, created at construction, as the button-assignment screen for
 * mouse functions.
 */
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using Ixtelin.Welbevia;

namespace Ixtelin.Welbevia.ButtonAssignment
{
    public class RzMouseFunctionUI : Model.BtnAssignmentScreenInterface
    {
        private MouseFunction _Panel;

        public RzMouseFunctionUI()
        {
            _Panel = new MouseFunction();

        }

        public UserControl GetUiContent()
        {
            // Returns the same panel on every call.
            return _Panel ;
        }
    }
}
