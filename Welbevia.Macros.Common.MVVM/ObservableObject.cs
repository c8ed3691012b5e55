using System.ComponentModel;

namespace Welbevia.Macros.Common.MVVM
{
    /// <summary>
    /// Base of the macro module's models and view models: tells bindings that a property changed.
    /// </summary>
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raises PropertyChanged for the named property (null or empty: all properties).</summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
