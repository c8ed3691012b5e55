/*
 * Wraps one AssignMacro panel, built once in the constructor, and hands that same instance back
 * from every GetUiContent call.
 */
using System.Windows.Controls;
using Ixtelin.Welbevia.Model;
namespace Ixtelin.Welbevia.ButtonAssignment
{
    public class RzAssignMacroUI : BtnAssignmentScreenInterface
    {
        private AssignMacro _Panel;

        public RzAssignMacroUI()
        {
            _Panel = new AssignMacro();
        }

        public UserControl GetUiContent()
        {
            return _Panel;
        }
    }
}
