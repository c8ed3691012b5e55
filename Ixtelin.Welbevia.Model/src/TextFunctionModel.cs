/*
 * Holds one text value, notifying listeners with the old and new values when it changes, and
 * compares by exact type and text.
 */
using Ixtelin.Welbevia.Common;
using System;

namespace Ixtelin.Welbevia.Model
{
    public class TextFunctionModel : ObservableObjectModel, IBaseModel
    {
        private string textValue;

        public TextFunctionModel()
        {
            textValue = string.Empty;
        }

        public string TextValue
        {
            get
            {
                return textValue;
            }
            set
            {
                // Assigning an equal string raises no notification; the old value is kept first so
                // listeners get both.
                if (textValue != value)
                {
                    var prevValue = this.textValue;
                    this.textValue = value;
                    OnPropertyChanged<string>("TextValue", prevValue, value);
                }
            }
        }

        public bool Compare(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Exact type check: an instance of a derived type never compares equal, even with the
            // same text.
            if (obj.GetType() == typeof(TextFunctionModel) &&
                this.textValue == ((TextFunctionModel)obj).textValue)
            {
                return true;
            }

            return false;
        }

        public Type GetObjectType()
        {
            return this.GetType();
        }
    }
}
