/*
 * View-model contract for macro events: display fields, selection, a link to another view model,
 * and conversion to and from the MacroEvent contract.
 */
using Contract.MacroLib;

namespace Welbevia.Macros.Plugins.Macro.EventViewModels
{
    public delegate void MacroEventChanged();

    public interface IMacroEventViewModel
    {
        string Type { get; }

        int Delay { set; get; }

        string Description { get; }
        bool IsSelected { get; set; }

        IMacroEventViewModel LinkedViewModel { get; set; }
        MacroEvent ConvertToContract();
        void LoadContract(MacroEvent contract);
    }
}
