/*
 * Wraps a ReferenceModel built from a path and calls OnPropertyChanged with the name "Reference"
 * whenever it is replaced.
 */
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Model;

namespace Ixtelin.Welbevia.ReferenceControlViewModel
{
    public partial class ReferenceControlVM : ObservableObjectModel
    {
        public ReferenceModel Reference {
            get { return this.reference; }
            set
            {
                this.reference = value;
                OnPropertyChanged<ReferenceModel>("Reference");
            }
        }

        public ReferenceControlVM(string path)
        {
            // Assigns through the setter rather than the field, so construction also calls
            // OnPropertyChanged.
            this.Reference = new ReferenceModel(path);
        }

    }
}
