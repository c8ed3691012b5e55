/*
 * Base class for models that announce property changes twice: a cancellable PropertyChanging
 * before a change, carrying the old and new values, and PropertyChanged after it, with or without
 * those values. A subclass setter is expected to call OnPropertyChanging first, apply the value
 * only when it returns true, and then call one of the OnPropertyChanged overloads.
 * VerifyPropertyName is a separate check of a name against the object's TypeDescriptor properties.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Ixtelin.Welbevia.Common
{
    public abstract class ObservableObjectModel : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region INotifyPropertyChanging Members

        public event PropertyChangingEventHandler PropertyChanging;

        #endregion INotifyPropertyChanging Members

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are dropped from builds
        /// without the DEBUG symbol, so callers must not depend on anything it does.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        public virtual void VerifyPropertyName(string propertyName)
        {
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                string msg = "Invalid property name: " + propertyName;
                // An unknown name throws only when a subclass overrides ThrowOnInvalidPropertyName
                // to return true; the auto-property's default is false.
                if (this.ThrowOnInvalidPropertyName)
                {
                    throw new Exception(msg);
                }
            }
        }

        protected virtual bool ThrowOnInvalidPropertyName { get; private set; }

        #endregion INotifyPropertyChanged Members

        #region Methods

        protected bool OnPropertyChanging<T>(string propertyName, T originalValue, T newValue)
        {
            // Copying the event to a local first means a handler removed on another thread between
            // the null check and the call cannot cause a NullReferenceException.
            PropertyChangingEventHandler eventHandler = PropertyChanging;

            if (eventHandler != null)
            {
                PropertyChangingCancelEventArgs<T> args = new PropertyChangingCancelEventArgs<T>
                    (propertyName, originalValue, newValue);
                eventHandler(this, args);
                // Every subscriber receives the same args object, so the last value written to
                // Cancel wins; with no subscribers the change is always allowed.
                return !args.Cancel;
            }
            return true;
        }

        ///<summary>
        /// Raises the OnPropertyChanged event.
        ///</summary>
        ///<param name="propertyName">The property that given value has been changed.</param>
        ///<param name="previousValue">The previous value.</param>
        ///<param name="currentValue">The current value</param>
        protected void OnPropertyChanged<T>(string propertyName, T previousValue, T currentValue)
        {
            PropertyChangedEventHandler eventHandler = PropertyChanged;

            if (eventHandler != null)
            {
                eventHandler(this, new PropertyChangedEventArgs<T>(propertyName, previousValue, currentValue));
            }
        }

        ///<summary>
        /// Raises the OnPropertyChanged event.
        ///</summary>
        ///<param name="propertyName">The property that given value has been changed.</param>
        protected void OnPropertyChanged<T>(string propertyName)
        {
            PropertyChangedEventHandler eventHandler = PropertyChanged;

            if (eventHandler != null)
            {
                eventHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary> 
        /// Raises the PropertyChanged event
        /// </summary>
        /// <param name="propertyName">The changed property's name.</param>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // When called with no argument from a property setter, the compiler fills propertyName
            // with that property's name, e.g. the setter of Name raises "Name".
            PropertyChangedEventHandler eventHandler = PropertyChanged;

            if (eventHandler != null)
            {
                eventHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion //Methods
    }
}
