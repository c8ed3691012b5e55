// Stand-in for GongSolutions.Wpf.DragDrop's DragInfo: what a drag started on (see the project file).
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LightingStudio.WPF.DragDrop;

namespace GongSolutions.Wpf.DragDrop
{
    public class DragInfo : IDragInfo
    {
        /// <summary>
        /// Reads the item under the pointer in an ItemsControl source: its data item, index and
        /// collection; with several items selected (one of them pressed) the data is the list of
        /// selected items.
        /// </summary>
        public DragInfo(object sender, MouseButtonEventArgs e)
        {
            DragStartPosition = e.GetPosition((IInputElement)sender);
            MouseButton = e.ChangedButton;
            Effects = DragDropEffects.None;
            VisualSource = sender as UIElement;
            SourceIndex = -1;
            DragDropCopyKeyState = DragDrop.GetDragDropCopyKeyState(VisualSource);
            DragDropContext = DragDrop.GetDragDropContext(VisualSource);

            ItemsControl itemsControl = sender as ItemsControl;
            if (itemsControl != null)
            {
                // The library's DragSourceIgnore attached property, which lets an element inside
                // an item refuse to start a drag, has no counterpart here: any press inside an
                // item container records that item.
                UIElement container = ItemsControlHelper.ContainerFromElement(itemsControl, e.OriginalSource as DependencyObject);
                if (container != null)
                {
                    VisualSourceItem = container;
                    ItemsControl owner = ItemsControl.ItemsControlFromItemContainer(container) ?? itemsControl;
                    SourceItem = owner.ItemContainerGenerator.ItemFromContainer(container);
                    SourceCollection = owner.ItemsSource ?? owner.Items;
                    SourceIndex = owner.ItemContainerGenerator.IndexFromContainer(container);

                    IList selected = ItemsControlHelper.SelectedItems(owner);
                    if (selected != null && selected.Count > 1 && selected.Contains(SourceItem))
                        SourceItems = selected.Cast<object>().ToList();
                    else
                        SourceItems = Enumerable.Repeat(SourceItem, 1).ToList();
                }
            }
            else
            {
                SourceItem = VisualSource is FrameworkElement ? ((FrameworkElement)VisualSource).DataContext : null;
                SourceItems = Enumerable.Repeat(SourceItem, 1).ToList();
            }

            IList items = SourceItems as IList;
            Data = items != null && items.Count > 1 ? items : SourceItem;
        }

        public object Data { get; set; }

        public Point DragStartPosition { get; private set; }

        public MouseButton MouseButton { get; private set; }

        public DragDropEffects Effects { get; set; }

        public IEnumerable SourceCollection { get; private set; }

        public int SourceIndex { get; private set; }

        public object SourceItem { get; private set; }

        public IEnumerable SourceItems { get; private set; }

        public UIElement VisualSource { get; private set; }

        public UIElement VisualSourceItem { get; private set; }

        public DragDropKeyStates DragDropCopyKeyState { get; private set; }

        public string DragDropContext { get; private set; }
    }
}
