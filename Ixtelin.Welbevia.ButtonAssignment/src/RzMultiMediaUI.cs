/*
 * Wraps one MultiMedia control, created once in the constructor, behind the screen interface, so
 * each GetUiContent call hands back that same instance.
 */
using System.Security.Permissions;
using System.Windows.Controls;
using Ixtelin.Welbevia.Model;

namespace Ixtelin.Welbevia.ButtonAssignment
{
    public class RzMultiMediaUI : BtnAssignmentScreenInterface
    {
        private MultiMedia _Panel = null;

        public RzMultiMediaUI()
        {
            _Panel = new MultiMedia();
        }

        public UserControl GetUiContent()
        {
            return _Panel;
        }
    }
}
