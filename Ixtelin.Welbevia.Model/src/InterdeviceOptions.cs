/*
 * A bindable option pairing a numeric Id with display text; each setter calls OnPropertyChanged
 * with the old and new value only when the value actually changes.
 */
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.Model
{
    public class InterdeviceOptions : ObservableObjectModel
    {
        private string option;
        public string Option
        {
            get { return option; }
            set { if (option != value) { var oldValue = option; option = value; OnPropertyChanged(nameof(Option), oldValue, value); } }
        }

        private int id;
        public int Id
        {
            get { return id; }
            set { if (id != value) { var oldValue = id; id = value; OnPropertyChanged(nameof(Id), oldValue, value); } }
        }

    }
}
