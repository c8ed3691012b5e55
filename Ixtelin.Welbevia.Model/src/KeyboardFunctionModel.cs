/*
 * Holds one key-rebinding target string, raises change notifications carrying old and new values,
 * and counts two instances equal only when both are exactly this type with the same target.
 */
using Newtonsoft.Json;
using Ixtelin.Welbevia.Common;
using System;

namespace Ixtelin.Welbevia.Model
{
    public class KeyboardFunctionModel : ObservableObjectModel, IBaseModel
    {
        private string rebindKeyTo;

        /// <summary>
        /// Default constructor
        /// </summary>
        public KeyboardFunctionModel()
        {
            // Starts empty rather than null, so a new instance equals another new one in Compare.
            rebindKeyTo = string.Empty;
        }

        /// <summary>
        /// To dedicate model to wchich key to rebind
        /// </summary>
        public string RebindKeyTo
        {
            get
            {
                return this.rebindKeyTo;
            }
            set
            {
                // Assigning the current value raises no notification.
                if (this.rebindKeyTo != value)
                {
                    var oldValue = this.rebindKeyTo;
                    this.rebindKeyTo = value;
                    this.OnPropertyChanged("RebindKeyTo", oldValue, value);
                }
            }
        }

        #region IBaseModel imp.
        /// <inheritdoc/>
        public Type GetObjectType()
        {
            return this.GetType();
        }

        /// <inheritdoc/>
        public bool Compare(object obj)
        {
            if (obj == null)
                return false;

            // An exact type match excludes subclasses, and string == is ordinal, so "A" and "a"
            // differ.
            if (obj.GetType() == typeof(KeyboardFunctionModel) &&
                (this.rebindKeyTo == ((KeyboardFunctionModel)obj).rebindKeyTo))
            {
                return true;
            }

            return false;
        }
        #endregion
    }
}
