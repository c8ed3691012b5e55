using Contract.MacroLib;

namespace Ixtelin.Welbevia.Model
{
    /// <summary>
    /// Backing fields of the properties declared in the class's other file.
    /// </summary>
    public partial class CustomMacro
    {
        private Macro macro;
        private bool isSelected;
    }
}
