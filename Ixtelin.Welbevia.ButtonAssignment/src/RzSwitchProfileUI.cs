/*
 * Wraps one SwitchProfile panel, built once in the constructor, so every GetUiContent call returns
 * that same instance.
 */
using Ixtelin.Welbevia.Model;
using System.Windows.Controls;

namespace Ixtelin.Welbevia.ButtonAssignment
{
    public class RzSwitchProfileUI : BtnAssignmentScreenInterface
    {
        private SwitchProfile _Panel = null;
        public RzSwitchProfileUI()
        {
            this._Panel = new SwitchProfile();
        }

        public UserControl GetUiContent()
        {
            return _Panel;
        }
    }
}
