using System.Collections.ObjectModel;
using Contract.Common;

namespace Ixtelin.Welbevia.Model
{
    /// <summary>
    /// Backing fields of the properties declared in the class's other file.
    /// </summary>
    public partial class CustomProfile
    {
        private Profile profile;
        private bool isSelected;
        private bool isMacrosLoaded;
        private bool hasInvalidMappings;
        private bool isFindingMacros;
        private ObservableCollection<CustomMacro> customMacrosList;
    }
}
