/*
 * Holds one observable string setting, starting as "Right Click", and compares equal only to an
 * object of exactly this type with the same setting.
 */
using Ixtelin.Welbevia.Common;
using System;

namespace Ixtelin.Welbevia.Model
{
    public class DefaultModel : ObservableObjectModel, IBaseModel
    {
        private string defaultKey;

		public DefaultModel()
        {
			defaultKey = "Right Click";
		}
		public string DefaultKey
        {
			get
            {
				return this.defaultKey;
			}
			set
            {
				if (defaultKey != value)
                {
					// The old value is captured before overwriting so the change notification can
					// report both values; assigning an equal value raises nothing.
					string oldValue = defaultKey;
					defaultKey = value;
					OnPropertyChanged("DefaultKey", oldValue, value);
				}
			}
		}
		public Type GetObjectType()
        {
			return GetType();
		}

		public bool Compare(object obj)
        {
			if (obj == null)
            {
				return false;
			}

			// An exact type match is required, so a subclass instance with the same key still
			// returns false.
			if (obj.GetType().Equals(typeof(DefaultModel)) && DefaultKey == ((DefaultModel)obj).DefaultKey)
            {
				return true;
			}
            return false;
        }
	}
}
