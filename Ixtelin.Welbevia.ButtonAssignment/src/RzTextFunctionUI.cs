/*
 * Wraps one TextFunction panel, created once in the constructor, and hands that same panel out on
 * every GetUiContent call.
 */
using System.Windows.Controls;
using Ixtelin.Welbevia.Model;

namespace Ixtelin.Welbevia.ButtonAssignment
{
    public class RzTextFunctionUI : BtnAssignmentScreenInterface
    {

        private TextFunction _Panel;

        public RzTextFunctionUI()
        {
            _Panel = new TextFunction();
        }

        public UserControl GetUiContent()
        {
            return _Panel;
        }

    }

}
