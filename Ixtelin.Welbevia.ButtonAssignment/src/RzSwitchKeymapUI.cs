/*
 * Wraps one SwitchKeymap panel, created in the constructor, and hands that same instance back on
 * every GetUiContent call.
 */
using System.Windows.Controls;
using Ixtelin.Welbevia.Model;

namespace Ixtelin.Welbevia.ButtonAssignment
{
    class RzSwitchKeymapUI : BtnAssignmentScreenInterface
    {
        private SwitchKeymap _Panel;

        public RzSwitchKeymapUI()
        {
            _Panel = new SwitchKeymap();
        }

        public UserControl GetUiContent()
        {
            return _Panel;
        }
    }
}
