/*
 * Supplies the button-assignment screen with a WindowsShortCuts control that is built once, in the
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtelin.Welbevia.Model;

namespace Ixtelin.Welbevia.ButtonAssignment
{
    public class RzWindowsShortCutsUI : BtnAssignmentScreenInterface
    {
        //Variables
        WindowsShortCuts _Panel;

        public RzWindowsShortCutsUI()
        {
            _Panel = new WindowsShortCuts();
        }

        public UserControl GetUiContent()
        {
            // Returns the same instance on every call, so its state persists between calls.
            return _Panel;
        }
    }
}
