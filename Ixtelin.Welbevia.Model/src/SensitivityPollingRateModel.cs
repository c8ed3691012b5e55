/*
 * Holds a polling frequency and a list of candidate frequencies, raising change notifications
 * through OnPropertyChanged whenever either property is set.
 */
using System.Collections.ObjectModel;
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.Model
{
    public partial class SensitivityPollingRateModel : ObservableObjectModel
    {
        public uint PollingFrequency
        {
            get
            { return pollingFrequency; }
            set
            {
                // Equal values return early, so re-setting the same frequency raises no
                // notification.
                if (pollingFrequency != value)
                {
                    uint oldValue = pollingFrequency;
                    pollingFrequency = value;
                    OnPropertyChanged("PollingFrequency", oldValue, value);
                }
            }
        }

        public ObservableCollection<uint> DummyList
        {
            get { return dummyList;}
            set
            {
                dummyList = value;
                // Unlike PollingFrequency, this notifies on every assignment, even of the same
                // collection instance.
                OnPropertyChanged("DummyList");
            }
        }
        public SensitivityPollingRateModel()
        {
            // Setting the property rather than the field runs the equality check and notification.
            this.PollingFrequency = 125;
            // Writing the field directly raises no DummyList notification during construction.
            dummyList = new ObservableCollection<uint>();
            dummyList.Add(125);
            dummyList.Add(500);
            dummyList.Add(1000);
        }
    }
}
