using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ixtelin.Welbevia.ViewModelCommon
{
    /// <summary>
    /// Base of the view models: raises PropertyChanged for a property the view binds to.
    /// </summary>
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Tells the bindings that the property (the caller, when no name is given) changed.</summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>The same, for a property of type T.</summary>
        protected void OnPropertyChanged<T>(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }
    }
}
