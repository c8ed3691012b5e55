/*
 * Shared shape of macro event models: a type tag, an adjustable delay and display text.
 */
namespace Welbevia.Macros.Plugins.Macro.EventModels
{

    internal interface IMacroEventModel
    {
        string Type { get; }

        int Delay { set; get; }

        string Description { get; }
    }
}
