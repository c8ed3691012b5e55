/*
 * A WPF user control that shows plugins in a horizontal list and keeps the view model's current
 * plugin in step with the list selection. When its scroll viewers load, it looks up their scroll
 * bars and arrow buttons in the control templates and stores them in fields. Load, resize and
 * scroll events of the horizontal viewer all funnel into one method. That method sums the item
 * widths and checks whether the scroll bar sits at either end. Errors in that method and in
 * selection handling are logged through RzLogger rather than raised.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Windows.Markup;
using System.Windows.Shell;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Threading;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.ViewModel;
using System.Windows.Interop;
using Ixtelin.Welbevia.Logging;

namespace Ixtelin.Welbevia.ProductSelector
{
    /// <summary>
    /// Interaction logic for ProductSelector.xaml
    /// </summary>
    public partial class ProductSelector : UserControl
    {
        /// <summary>
        /// Template parts cached by the Loaded handlers; they stay null until those handlers run or
        /// when a template lacks the named part.
        /// </summary>
        private System.Windows.Controls.Primitives.ScrollBar verticalScrollBar = null;
        private System.Windows.Controls.Primitives.RepeatButton upButton = null;
        private System.Windows.Controls.Primitives.RepeatButton downButton = null;
        private System.Windows.Controls.Primitives.ScrollBar horizontalScrollBar = null;
        private System.Windows.Controls.Primitives.RepeatButton leftButton = null;
        private System.Windows.Controls.Primitives.RepeatButton rightButton = null;
        public ProductSelector()
        {
            InitializeComponent();
            // Loaded is subscribed in code, while the other handlers are bound by name from the
            // markup.
            Loaded += ProductSelector_Loaded;
        }

        private void ProductSelector_Loaded(object sender, RoutedEventArgs e)
        { }

        void VerticalScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = sender as ScrollViewer;
            // FindName works only after the template is applied, which is why the lookup waits for
            // Loaded; a missing part makes the as-cast null, and the next line would then throw.
            verticalScrollBar = scrollViewer.Template.FindName("PART_VerticalScrollBar", scrollViewer) as System.Windows.Controls.Primitives.ScrollBar;
            upButton = verticalScrollBar.Template.FindName("PART_UpButton", verticalScrollBar) as System.Windows.Controls.Primitives.RepeatButton;
            downButton = verticalScrollBar.Template.FindName("PART_DownButton", verticalScrollBar) as System.Windows.Controls.Primitives.RepeatButton;
        }

        void HorizontalScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = sender as ScrollViewer;
            // The horizontal bar is optional, so its lookup is guarded; without it the fields stay
            // null and the update call below returns at once.
            if (null != scrollViewer.Template.FindName("PART_HorizontalScrollBar", scrollViewer))
            {
                horizontalScrollBar = scrollViewer.Template.FindName("PART_HorizontalScrollBar", scrollViewer) as System.Windows.Controls.Primitives.ScrollBar;
                leftButton = horizontalScrollBar.Template.FindName("PART_LeftButton", horizontalScrollBar) as System.Windows.Controls.Primitives.RepeatButton;
                rightButton = horizontalScrollBar.Template.FindName("PART_RightButton", horizontalScrollBar) as System.Windows.Controls.Primitives.RepeatButton;
            }
            // Runs even when no bar was found, so one method decides whether there is anything to
            // update.
            UpdateHorizontalScrollBarButtons();
        }

        private void HorizontalScrollViewer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateHorizontalScrollBarButtons();
        }
        private void HorizontalScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            UpdateHorizontalScrollBarButtons();
        }

        private void LeftButton_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void RightButton_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void UpdateHorizontalScrollBarButtons()
        {
            try
            {
                if (null == horizontalScrollBar)
                {
                    return;
                }

                double horizontalItemsWidth = 0;
                // ContainerFromItem returns null for items whose containers are not yet generated,
                // so widths are summed only after generation has finished.
                if (this.HorizontalContentPanel.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                {
                    foreach (var item in this.HorizontalContentPanel.Items)
                    {
                        var horizonalContent = this.HorizontalContentPanel.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;
                        horizontalItemsWidth = horizontalItemsWidth + horizonalContent.ActualWidth;
                    }
                }

                // Widths of 10 or less count as no content; for example, two items of 4 units each
                // total 8 and skip the end checks.
                if (10.0 < horizontalItemsWidth)
                {
                    bool isAtTheLeftEnd = false;
                    bool isAtTheRightEnd = false;
                    if (null != horizontalScrollBar)
                    {
                        // Exact double comparison with the range limits; a bar at rest with
                        // Minimum equal to Maximum counts as being at both ends.
                        if (horizontalScrollBar.Value == horizontalScrollBar.Maximum)
                        {
                            isAtTheRightEnd = true;
                        }

                        if (horizontalScrollBar.Value == horizontalScrollBar.Minimum)
                        {
                            isAtTheLeftEnd = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Name: Product Selector" + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        private void HorizontalContentPanel_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void HorizontalContentPanel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Selection events that only remove items leave the view model unchanged.
                if (e.AddedItems.Count > 0)
                {
                    // Every plugin is cleared first, so exactly one plugin ends up flagged as
                    // selected; a DataContext that is not a ProductSelectorVM throws here, and the
                    // exception is caught and logged.
                    foreach (PluginModel objPlugin in ((ProductSelectorVM)this.DataContext).objCollectionPlugin)
                    {
                        objPlugin.IsSelected = false;
                    }
                    // Only the first added item is used, which matches single selection.
                    PluginModel objPluginItemSelected = e.AddedItems[0] as PluginModel;
                    objPluginItemSelected.IsSelected = true;
                    ((ProductSelectorVM)this.DataContext).CurentPlugin = objPluginItemSelected;
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Name: Product Selector" + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        private void HorizontalContentPanel_Selected(object sender, RoutedEventArgs e)
        {
        }

        public void UpdateSize()
        {
            // Fixed size in device-independent units, overriding any size set from markup.
            this.Width = 600;
            this.Height = 320;
        }

        private void UserControl_LayoutUpdated(object sender, EventArgs e)
        {
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
