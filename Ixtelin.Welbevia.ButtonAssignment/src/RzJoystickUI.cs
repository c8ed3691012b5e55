/*
 * Wraps one JoystickControl, built once in the constructor, and hands back that same instance from
 * every GetUiContent call.
 */
namespace Ixtelin.Welbevia.ButtonAssignment
{
    using Ixtelin.Welbevia.Model;
    using System.Windows.Controls;

    public class RzJoystickUI : BtnAssignmentScreenInterface
    {
        JoystickControl _Panel;

        public RzJoystickUI()
        {
            _Panel = new JoystickControl();
        }

        public UserControl GetUiContent()
        {
            return _Panel;
        }
    }
}
