/*
 * Observable model with no data of its own, exposing its runtime type and a loose comparison.
 */
using Ixtelin.Welbevia.Common;


namespace Ixtelin.Welbevia.Model
{
    public class DisableModel : ObservableObjectModel, IBaseModel
    {
        public DisableModel()
        {
           
        }

        public System.Type GetObjectType() { return base.GetType(); }

        /// <summary>
        /// Any non-null argument, of any type, compares as equal.
        /// </summary>
        public bool Compare(object obj)
        {
            if (obj == null)
                return false;

            return true;
        }
    }
}
