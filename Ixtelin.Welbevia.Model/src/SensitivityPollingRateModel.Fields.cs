using System.Collections.ObjectModel;

namespace Ixtelin.Welbevia.Model
{
    /// <summary>
    /// Backing fields of the properties declared in the class's other file.
    /// </summary>
    public partial class SensitivityPollingRateModel
    {
        private uint pollingFrequency;
        private ObservableCollection<uint> dummyList;
    }
}
