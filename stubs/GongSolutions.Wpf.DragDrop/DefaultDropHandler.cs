// Stand-in for GongSolutions.Wpf.DragDrop's DefaultDropHandler: moves (or copies) the dragged items
// from their list into the target list at the insert index (see the project file). As in the build
// the macro editor (056) uses, a subscriber to OnDropEvent takes the drop over and does the move
// itself, so the default move is skipped then.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using LightingStudio.WPF.DragDrop;
using LightingStudio.WPF.DragDrop.Utilities;

namespace GongSolutions.Wpf.DragDrop
{
    public class DefaultDropHandler : IDropTarget
    {
        internal static readonly DefaultDropHandler Instance = new DefaultDropHandler();

        /// <summary>Raised on a drop instead of the default move, when anyone listens.</summary>
        public static event Action OnDropEvent;

        public virtual void DragOver(IDropInfo dropInfo)
        {
            if (!CanAcceptData(dropInfo))
                return;
            bool copy = dropInfo.DragInfo.DragDropCopyKeyState != DragDropKeyStates.None &&
                        dropInfo.KeyStates.HasFlag(dropInfo.DragInfo.DragDropCopyKeyState);
            dropInfo.Effects = copy ? DragDropEffects.Copy : DragDropEffects.Move;
            dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
        }

        public virtual void Drop(IDropInfo dropInfo)
        {
            Action handler = OnDropEvent;
            if (handler != null)
            {
                handler();
                return;
            }
            if (dropInfo == null || dropInfo.DragInfo == null)
                return;

            IList target = TypeUtilities.TryGetList(dropInfo.TargetCollection);
            if (target == null)
                return;
            List<object> data = ExtractData(dropInfo.Data).Cast<object>().ToList();
            int insertIndex = dropInfo.UnfilteredInsertIndex;

            if (dropInfo.Effects == DragDropEffects.Move)
            {
                IList source = TypeUtilities.TryGetList(dropInfo.DragInfo.SourceCollection);
                if (source != null)
                {
                    foreach (object item in data)
                    {
                        int index = source.IndexOf(item);
                        if (index < 0)
                            continue;
                        source.RemoveAt(index);
                        // Removing above the gap in the same list moves the gap up.
                        if (ReferenceEquals(source, target) && index < insertIndex)
                            insertIndex--;
                    }
                }
            }

            insertIndex = Math.Max(0, Math.Min(insertIndex, target.Count));
            foreach (object item in data)
                target.Insert(insertIndex++, item);
        }

        /// <summary>Same drag context, a modifiable target list, and items the list can hold.</summary>
        public static bool CanAcceptData(IDropInfo dropInfo)
        {
            if (dropInfo == null || dropInfo.DragInfo == null || !dropInfo.IsSameDragDropContextAsSource)
                return false;
            IList target = TypeUtilities.TryGetList(dropInfo.TargetCollection);
            if (target == null)
                return false;
            if (dropInfo.DragInfo.SourceCollection == dropInfo.TargetCollection)
                return true;
            Type dataType = TypeUtilities.GetCommonBaseClass(ExtractData(dropInfo.Data));
            Type[] itemTypes = target.GetType().GetInterfaces()
                .Where(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                .Select(t => t.GetGenericArguments()[0]).ToArray();
            return itemTypes.Length == 0 || itemTypes.Any(t => t.IsAssignableFrom(dataType));
        }

        public static IEnumerable ExtractData(object data)
        {
            if (data is IEnumerable && !(data is string))
                return (IEnumerable)data;
            return Enumerable.Repeat(data, 1);
        }
    }
}
