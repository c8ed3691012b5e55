/*
 * Wraps one LaunchProgram control, created once in the constructor, and returns that same instance
 * from every GetUiContent call.
 */
using Ixtelin.Welbevia.Model;
using System.Windows.Controls;

namespace Ixtelin.Welbevia.ButtonAssignment
{
    public class RzLaunchProgramUI : BtnAssignmentScreenInterface
    {
        private LaunchProgram _Panel;

        public RzLaunchProgramUI()
        {
            _Panel = new LaunchProgram();
        }

        public UserControl GetUiContent()
        {
            return _Panel;
        }
    }
}
