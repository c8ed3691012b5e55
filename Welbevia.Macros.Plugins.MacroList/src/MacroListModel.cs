using System.Collections.ObjectModel;
using Welbevia.Macros.Common.Utilities;
using Welbevia.Macros.Plugins.Macro;

namespace Welbevia.Macros.Plugins.MacroList
{
    /// <summary>
    /// Data and model structure in where <see cref="MacroListView"/> stores its <see cref="MacroViewModel.MacroModel.EventModel"/>s.
    /// </summary>
    /// <remarks>
    /// Currently unused, but might be used in future.
    /// </remarks>
    class MacroListModel
    {
        public int DelayType { get; set; }

        public int FixedDelay { get; set; }

        public int MovementType { get; set; }

        public MacroViewModel SelectedMacro { get; set; }

        public int ShortcutKey { get; set; }

        public bool IsExtended { get; set; }

        public int Modifier { get; set; }

        /// <summary>
        /// Builds the shortcut text as the modifier name followed by the key name.
        /// </summary>
        public string ShortcutDescription
        {
            get
            {
                string key = RzKeyConverter.GetDisplayedName(ShortcutKey, IsExtended);
                string mod = RzKeyConverter.GetRzModifierName(Modifier);

                // Only negative key recorded. Lets modifier name be the main display.
                if (ShortcutKey == 0 && mod != string.Empty)
                {
                    // Clears the key name so the modifiers alone make up the text.
                    key = string.Empty;
                    string[] customMods = mod.Split('+');
                    mod = string.Empty;
                    foreach (string cmod in customMods)
                    {
                        string cleanedCMod = cmod.Trim();
                        if (cleanedCMod != string.Empty)
                        {
                            if (mod != string.Empty)
                                mod += " + ";
                            mod += cleanedCMod;
                        }
                    }
                }
                return mod + key;
            }
        }

        /// <summary>
        /// Array of <see cref="MacroViewModel" /> elements as which <see cref="MacroListView"/> stores its <see cref="MacroViewModel.MacroModel.EventModel"/>s.
        /// </summary>
        public ObservableCollection<MacroViewModel> Macros { get; set; } = new ObservableCollection<MacroViewModel>();
    }
}
