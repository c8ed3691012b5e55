/*
 * Describes one macro: a Name, an ObservableCollection of MacroActionModel steps, a separate
 * NoOfActions count and a RecordDelay flag. Each setter notifies through OnPropertyChanged with
 * the old and new values only when the value actually changes. NoOfActions is a plain stored
 * integer and is not derived from Actions, so the two agree only if callers update both.
 */
namespace Ixtelin.Welbevia.Model
{
    using Ixtelin.Welbevia.Common;
    using System.Collections.ObjectModel;

    public class MacroModel : ObservableObjectModel
    {
        public MacroModel()
        {
            // RecordDelay is true unless a caller turns it off.
            recordDelay = true;
            noOfActions = 0;
            // Actions starts as an empty collection rather than null.
            actions = new ObservableCollection<MacroActionModel>();

        }
        ObservableCollection<MacroActionModel> actions;
        public ObservableCollection<MacroActionModel> Actions
        {
            get { return actions; }
            set
            {
                // This is a reference comparison, so only assigning a different collection
                // instance notifies here. Adding or removing steps goes through the collection's
                // own CollectionChanged event, not this setter.
                if (actions != value)
                {
                    var oldVal = actions;
                    actions = value;
                    OnPropertyChanged("Actions", oldVal, value);
                }
            }
        }
        private int noOfActions;
        public int NoOfActions
        {
            get { return noOfActions; }
            set
            {
                if (noOfActions != value)
                {
                    var oldVal = noOfActions;
                    noOfActions = value;
                    OnPropertyChanged("NoOfActions", oldVal, value);
                }
            }
        }

        /// <summary>
        /// Not set in the constructor, so Name is null until assigned.
        /// </summary>
        private string name;
        public string Name
        {
            get { return name; }
            set
            {
                // Going from null to an empty string counts as a change and notifies.
                if (name != value)
                {
                    var oldVal = name;
                    name = value;
                    OnPropertyChanged("Name", oldVal, value);
                }
            }
        }

        private bool recordDelay;
        public bool RecordDelay
        {
            get { return recordDelay; }
            set
            {
                if (recordDelay != value)
                {
                    var oldVal = recordDelay;
                    recordDelay = value;
                    OnPropertyChanged("RecordDelay", oldVal, value);
                }
            }
        }
    }
}
