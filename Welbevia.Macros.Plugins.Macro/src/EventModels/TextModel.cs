/*
 * Text-typing macro event. Description shows the translated prefix, a dash and Text, which starts
 * empty rather than null.
 */
using Welbevia.Macros.Common.TranslationHelper;

namespace Welbevia.Macros.Plugins.Macro.EventModels
{
    internal class TextModel : IMacroEventModel
    {
        public int Delay { set; get; }

        public string Type { get; } = "Text";

        public string Text { get; set; } = string.Empty;

        public string Description { get { return $"{(TranslationManager.Instance.Translate("MacroEventTextPre") as string)} - {Text}"; } }

        public TextModel() { }
    }
}
