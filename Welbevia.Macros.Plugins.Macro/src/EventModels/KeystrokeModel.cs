/*
 * Keystroke macro event whose Action is fixed at construction; Description names the key from Key
 * and IsExtended through the key converter.
 */
using Welbevia.Macros.Common.Utilities;

namespace Welbevia.Macros.Plugins.Macro.EventModels
{

    internal class KeystrokeModel : IMacroEventModel
    {
        public int Delay { set; get; }

        public string Type { get; } = "Keystroke";

        public string Description { get { return RzKeyConverter.GetDisplayedName(Key, IsExtended); } }

        public int Action { get; }

        public KeystrokeModel(int action)
        {
            Action = action;
        }

        public int Key { get; set; }

        public bool IsExtended { get; set; }

    }

}
