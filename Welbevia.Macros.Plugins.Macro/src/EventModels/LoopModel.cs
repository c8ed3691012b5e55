/*
 * Loop marker event: Action 0 marks the loop start and any other value its end. Description
 * renders this as the translated start or end label followed by the translated loop label.
 */
using Welbevia.Macros.Common.TranslationHelper;

namespace Welbevia.Macros.Plugins.Macro.EventModels
{
    internal class LoopModel : IMacroEventModel
    {
        public int Delay { set; get; }

        public string Type { get; } = "Loop";


        public string Description
        {
            get
            {
                string action = TranslationManager.Instance.Translate(Action == 0 ? "MacroEventLoopStart" : "MacroEventLoopEnd") as string;

                return $"{action} {TranslationManager.Instance.Translate("MacroEventLoop") as string}";
            }
        }

        public int Action { get; }

        public LoopModel(int action)
        {
            Action = action;

        }

        public int Count { get; set; }
    }
}
