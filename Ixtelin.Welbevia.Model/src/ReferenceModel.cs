using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.Model
{
    /// <summary>
    /// What a reference control shows: the path of the reference content (file or page) it was
    /// made for. Setting a different path notifies with old and new value.
    /// </summary>
    public class ReferenceModel : ObservableObjectModel
    {
        private string path;

        public ReferenceModel(string path)
        {
            this.path = path;
        }

        public string Path
        {
            get { return path; }
            set
            {
                if (path != value)
                {
                    var oldValue = path;
                    path = value;
                    OnPropertyChanged("Path", oldValue, value);
                }
            }
        }
    }
}
