using System;
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.Model
{
    /// <summary>
    /// Model object for HypershiftModel View in Button Assignment / Quick Hypershift
    /// </summary>
    public class HypershiftModel : ObservableObjectModel, IBaseModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public HypershiftModel()
        {
        }

        /// <summary>
        /// Get Object Type
        /// </summary>
        public Type GetObjectType()
        {
            // A subclass instance reports the subclass type, not HypershiftModel.
            return this.GetType();
        }
        
        /// <summary>
        /// Check whether another object is equal to this object
        /// </summary>
        public bool Compare(object obj)
        {
            // Null is never equal.
            if (null == obj)
                return false;

            // Any non-null object counts as equal, whatever its type, since this class declares no
            // fields of its own to compare.
            return true;
        }
    }
}
