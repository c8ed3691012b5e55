/*
 * Mouse button macro event with Action fixed at construction. Description passes Button to the
 * converter as is, without the plus-one offset KeyBindsItemModel applies.
 */
using Welbevia.Macros.Common.Utilities;

namespace Welbevia.Macros.Plugins.Macro.EventModels
{
    internal class MouseButtonModel : IMacroEventModel
    {
        public int Delay { set; get; }

        public string Type { get; } = "MouseButton";

        public string Description { get { return RzMouseButtonConverter.GetDisplayedName(Button); } }

        public int Action { get; }

        public MouseButtonModel(int action)
        {
            Action = action;

        }

        public int Button { get; set; }
    }
}
