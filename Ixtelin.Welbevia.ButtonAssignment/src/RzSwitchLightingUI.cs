/*
 * Builds one SwitchLighting panel in the constructor and returns that same instance from every
 * GetUiContent call.
 */
using Ixtelin.Welbevia.Model;
using System.Windows.Controls;

namespace Ixtelin.Welbevia.ButtonAssignment
{
    class RzSwitchLightingUI
    {
        private SwitchLighting _Panel;

        public RzSwitchLightingUI()
        {
            _Panel = new SwitchLighting();
        }

        public UserControl GetUiContent()
        {
            return _Panel;
        }
    }
}
