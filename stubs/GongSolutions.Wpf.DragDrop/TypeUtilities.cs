// Stand-in for GongSolutions.Wpf.DragDrop's TypeUtilities (callers use the LightingStudio.WPF.DragDrop
// name): list and type helpers used when moving items between collections.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace LightingStudio.WPF.DragDrop.Utilities
{
    public static class TypeUtilities
    {
        /// <summary>
        /// The modifiable list behind an enumerable (a collection view's source included), or null
        /// if it is not a list or is read-only / fixed-size.
        /// </summary>
        public static IList TryGetList(IEnumerable enumerable)
        {
            ICollectionView view = enumerable as ICollectionView;
            if (view != null)
                enumerable = view.SourceCollection;
            CollectionViewSource viewSource = enumerable as CollectionViewSource;
            if (viewSource != null)
                enumerable = viewSource.Source as IEnumerable;

            IList list = enumerable as IList;
            if (list == null || list.IsReadOnly || list.IsFixedSize)
                return null;
            return list;
        }

        /// <summary>The most derived class all the items share (object if none or mixed).</summary>
        public static Type GetCommonBaseClass(IEnumerable components)
        {
            if (components == null)
                return typeof(object);
            Type[] types = components.Cast<object>().Where(o => o != null).Select(o => o.GetType()).Distinct().ToArray();
            return GetCommonBaseClass(types);
        }

        public static Type GetCommonBaseClass(Type[] types)
        {
            if (types == null || types.Length == 0)
                return typeof(object);

            Type result = types[0];
            for (int i = 1; i < types.Length; i++)
            {
                Type other = types[i];
                if (result.IsAssignableFrom(other))
                    continue;
                if (other.IsAssignableFrom(result))
                {
                    result = other;
                    continue;
                }
                // Walk up until one base takes both.
                Type candidate = result.BaseType;
                while (candidate != null && !candidate.IsAssignableFrom(other))
                    candidate = candidate.BaseType;
                result = candidate ?? typeof(object);
            }
            return result;
        }
    }
}
