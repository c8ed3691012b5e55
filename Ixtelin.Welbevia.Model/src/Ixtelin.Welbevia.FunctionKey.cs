/*
 * Holds one boolean flag whose setter raises a change notification with the old and new values,
 * only when the value actually changes.
 */
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.Model
{
  public partial class FunctionKeyModel : ObservableObjectModel
  {
    // Constructors.
    public FunctionKeyModel()
    {
      IsMultimediaEnabled = false;
    }

    public bool IsMultimediaEnabled
    {
      get { return _isMultimediaEnabled; }
      set
      {
        if (_isMultimediaEnabled != value)
        {
          // The old value is kept before the overwrite so the notification can report both.
          bool isMultimediaEnabled = _isMultimediaEnabled;
          _isMultimediaEnabled = value;
          OnPropertyChanged("IsMultimediaEnabled", isMultimediaEnabled, value);
        }
      }
    }
  }
}
