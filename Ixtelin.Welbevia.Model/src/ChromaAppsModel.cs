/*
 * Groups a collection of ChromaApp entries with a Device and a global on/off flag in one
 * observable model. Each setter reports a change only when a different value or instance is
 * assigned, and it passes the old and new values to OnPropertyChanged.
 */
using System.Collections.ObjectModel;
using Contract.Common;
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.Model
{
    public class ChromaAppsModel : ObservableObjectModel
    {
        /// <summary>
        /// All three members start populated or false, so a fresh model never returns a null
        /// collection or device.
        /// </summary>
        public ChromaAppsModel()
        {
           chromaApplications = new ObservableCollection<ChromaApp>();
           device = new Device();
           globalEnabled = false;
        }

        public ObservableCollection<ChromaApp> ChromaApplications
        {
            get { return chromaApplications; }
            set
            {
                // Adding, removing or editing apps inside the current collection does not go
                // through this setter. Those changes surface through the collection's own
                // CollectionChanged event, and only assigning a different collection notifies
                // here.
                if (chromaApplications != value)
                {
                    ObservableCollection<ChromaApp> oldsent = chromaApplications;
                    chromaApplications = value;
                    OnPropertyChanged("ChromaApplications", oldsent, value);
                }
            }
        }

        public Device Device
        {
            get { return device; }
            set
            {
                if (device != value)
                {
                    Device oldsent = device;
                    device = value;
                    OnPropertyChanged("Device", oldsent, value);
                }
            }
        }
        public bool GlobalEnabled
        {
            get { return globalEnabled; }
            set
            {
                if (globalEnabled != value)
                {
                    bool oldsent = globalEnabled;
                    globalEnabled = value;
                    OnPropertyChanged("GlobalEnabled", oldsent, value);
                }
            }
        }

        private ObservableCollection<ChromaApp> chromaApplications;
        private Device device;
        private bool globalEnabled;
    }
}
