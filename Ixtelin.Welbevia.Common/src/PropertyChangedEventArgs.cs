using System.ComponentModel;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// Handlers set Cancel to veto a pending property change. See
    /// ObservableObjectModel.OnPropertyChanging.
    /// </summary>
    public class PropertyChangingCancelEventArgs : PropertyChangingEventArgs
    {
        ///<summary>
        /// Constructs a new instance of PropertyChangingCancelEventArgs.
        ///</summary>
        ///<param name="propertyName">The property that is about to have its given value changed.</param>        
        public PropertyChangingCancelEventArgs(string propertyName)
            : base(propertyName)
        {
        }

        ///<summary>
        /// Cance to cacel the change commit
        ///</summary>
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Adds the current and proposed values so handlers can decide whether to cancel.
    /// </summary>
    public class PropertyChangingCancelEventArgs<T> : PropertyChangingCancelEventArgs
    {
        public T OriginalValue { get; private set; }

        public T NewValue { get; private set; }

        public PropertyChangingCancelEventArgs(string propertyName, T originalValue, T newValue)
            : base(propertyName)
        {
            OriginalValue = originalValue;
            NewValue = newValue;
        }
    }

    /// <summary>
    /// Carries typed before and after values. Listeners must downcast from PropertyChangedEventArgs
    /// to read them.
    /// </summary>
    public class PropertyChangedEventArgs<T> : PropertyChangedEventArgs
    {
        ///<summary>
        /// Constructs a new instance of PropertyChangedEventArgs
        ///</summary>
        ///<param name="propertyName">The property that has had its value changed.</param>
        ///<param name="previousValue">The property's previous value.</param>
        ///<param name="currentValue">The property's current value.</param>
        public PropertyChangedEventArgs(string propertyName, T previousValue, T currentValue)
            : base(propertyName)
        {
            PreviousValue = previousValue;
            CurrentValue = currentValue;
        }

        ///<summary>
        /// The property's previous value.
        ///</summary>
        public T PreviousValue { get; private set; }

        ///<summary>
        /// The property's current value.
        ///</summary>
        public T CurrentValue { get; private set; }
    }
}
