// Stand-in for GongSolutions.Wpf.DragDrop's ItemsControl helpers (see the project file).
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop
{
    internal static class ItemsControlHelper
    {
        /// <summary>The nearest item container (ListBoxItem, TreeViewItem...) above the element.</summary>
        public static UIElement ContainerFromElement(ItemsControl itemsControl, DependencyObject element)
        {
            DependencyObject current = element;
            while (current != null && current != itemsControl)
            {
                ItemsControl owner = ItemsControl.ItemsControlFromItemContainer(current);
                if (owner != null && owner.ItemContainerGenerator.ItemFromContainer(current) != DependencyProperty.UnsetValue)
                    return current as UIElement;
                current = current is Visual || current is System.Windows.Media.Media3D.Visual3D
                    ? VisualTreeHelper.GetParent(current)
                    : LogicalTreeHelper.GetParent(current);
            }
            return null;
        }

        public static IList SelectedItems(ItemsControl itemsControl)
        {
            ListBox listBox = itemsControl as ListBox;
            if (listBox != null)
                return listBox.SelectedItems;
            MultiSelector multi = itemsControl as MultiSelector;
            if (multi != null)
                return multi.SelectedItems;
            TreeView tree = itemsControl as TreeView;
            if (tree != null && tree.SelectedItem != null)
                return new ArrayList { tree.SelectedItem };
            Selector selector = itemsControl as Selector;
            if (selector != null && selector.SelectedItem != null)
                return new ArrayList { selector.SelectedItem };
            return null;
        }

        /// <summary>Horizontal for a horizontal StackPanel/WrapPanel host, else vertical.</summary>
        public static Orientation Orientation(ItemsControl itemsControl)
        {
            if (itemsControl is TabControl || itemsControl is Menu)
                return System.Windows.Controls.Orientation.Horizontal;
            if (itemsControl.ItemsPanel != null)
            {
                // This builds a fresh panel from the ItemsPanel template, so an Orientation set by
                // binding or style reads as the default. The library reads the live panel instead.
                object root = itemsControl.ItemsPanel.LoadContent();
                StackPanel stack = root as StackPanel;
                if (stack != null)
                    return stack.Orientation;
                WrapPanel wrap = root as WrapPanel;
                if (wrap != null)
                    return wrap.Orientation;
                VirtualizingStackPanel virtualizing = root as VirtualizingStackPanel;
                if (virtualizing != null)
                    return virtualizing.Orientation;
            }
            return System.Windows.Controls.Orientation.Vertical;
        }
    }
}
