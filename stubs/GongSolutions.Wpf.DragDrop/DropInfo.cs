// Stand-in for GongSolutions.Wpf.DragDrop's DropInfo: where a drag is over its target (see the
// project file).
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using LightingStudio.WPF.DragDrop;
using LightingStudio.WPF.DragDrop.Utilities;

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// Unlike the library's DropInfo, this one does not track the collection view group under the
    /// pointer (TargetGroup), so drops into grouped views carry no group.
    /// </summary>
    public class DropInfo : IDropInfo
    {
        /// <summary>
        /// Finds the target item container under the pointer and works out the insert index: the
        /// upper (or left) half of an item inserts before it, the lower half after it; the middle
        /// half of the item is also flagged TargetItemCenter. Over no item the insert index is
        /// the end of the target collection.
        /// </summary>
        public DropInfo(object sender, DragEventArgs e, IDragInfo dragInfo)
        {
            DragInfo = dragInfo;
            Data = dragInfo != null ? dragInfo.Data : ExtractData(e);
            KeyStates = e.KeyStates;
            VisualTarget = sender as UIElement;
            DropPosition = VisualTarget != null ? e.GetPosition(VisualTarget) : new Point();
            Effects = DragDropEffects.None;
            string targetContext = DragDrop.GetDragDropContext(VisualTarget);
            IsSameDragDropContextAsSource = dragInfo == null
                ? false
                : string.Equals(dragInfo.DragDropContext, targetContext, StringComparison.Ordinal);

            ItemsControl itemsControl = sender as ItemsControl;
            if (itemsControl == null)
            {
                InsertIndex = 0;
                UnfilteredInsertIndex = 0;
                return;
            }

            UIElement container = ItemsControlHelper.ContainerFromElement(itemsControl, e.OriginalSource as DependencyObject);
            ItemsControl owner = container != null ? (ItemsControl.ItemsControlFromItemContainer(container) ?? itemsControl) : itemsControl;
            TargetCollection = owner.ItemsSource ?? owner.Items;
            VisualTargetOrientation = ItemsControlHelper.Orientation(owner);

            if (container == null)
            {
                InsertIndex = owner.Items.Count;
                UnfilteredInsertIndex = Unfiltered(InsertIndex);
                return;
            }

            VisualTargetItem = container;
            TargetItem = owner.ItemContainerGenerator.ItemFromContainer(container);
            int index = owner.ItemContainerGenerator.IndexFromContainer(container);

            FrameworkElement element = container as FrameworkElement;
            Point p = e.GetPosition(container);
            bool vertical = VisualTargetOrientation == Orientation.Vertical;
            double along = vertical ? p.Y : p.X;
            double size = element == null ? 0 : (vertical ? element.ActualHeight : element.ActualWidth);
            // A tree item's height includes its children; the header row decides.
            if (container is TreeViewItem && vertical)
            {
                FrameworkElement header = ((TreeViewItem)container).Template != null
                    ? ((TreeViewItem)container).Template.FindName("PART_Header", (TreeViewItem)container) as FrameworkElement
                    : null;
                if (header != null && header.ActualHeight > 0)
                    size = header.ActualHeight;
            }

            RelativeInsertPosition position;
            if (along > size / 2)
            {
                InsertIndex = index + 1;
                position = RelativeInsertPosition.AfterTargetItem;
            }
            else
            {
                InsertIndex = index;
                position = RelativeInsertPosition.BeforeTargetItem;
            }
            if (along > size / 4 && along < size * 3 / 4)
                position |= RelativeInsertPosition.TargetItemCenter;
            InsertPosition = position;
            UnfilteredInsertIndex = Unfiltered(InsertIndex);
        }

        public object Data { get; private set; }

        public IDragInfo DragInfo { get; private set; }

        public Point DropPosition { get; private set; }

        public Type DropTargetAdorner { get; set; }

        public DragDropEffects Effects { get; set; }

        public int InsertIndex { get; private set; }

        public int UnfilteredInsertIndex { get; private set; }

        public IEnumerable TargetCollection { get; private set; }

        public object TargetItem { get; private set; }

        public UIElement VisualTarget { get; private set; }

        public UIElement VisualTargetItem { get; private set; }

        public Orientation VisualTargetOrientation { get; private set; }

        public RelativeInsertPosition InsertPosition { get; private set; }

        public DragDropKeyStates KeyStates { get; private set; }

        public bool IsSameDragDropContextAsSource { get; private set; }

        /// <summary>Maps a view index onto the underlying list (a filtered view hides items).</summary>
        private int Unfiltered(int viewIndex)
        {
            IList source = TypeUtilities.TryGetList(TargetCollection);
            IList view = TargetCollection as IList;
            if (source == null || view == null || ReferenceEquals(source, view) || source.Count == view.Count)
                return viewIndex;
            if (viewIndex >= view.Count)
                return view.Count == 0 ? source.Count : source.IndexOf(view[view.Count - 1]) + 1;
            int mapped = source.IndexOf(view[viewIndex]);
            return mapped < 0 ? viewIndex : mapped;
        }

        private static object ExtractData(DragEventArgs e)
        {
            // Data dragged from outside, without this format, gives null here, whereas the library
            // passes the drag's IDataObject itself on as Data.
            return e.Data != null && e.Data.GetDataPresent(DragDrop.DataFormat) ? e.Data.GetData(DragDrop.DataFormat) : null;
        }
    }
}
