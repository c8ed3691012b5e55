/*
 * Code-behind for the macro editor: an event list, an insert popup that opens after the pointer
 * rests on an insert grid line for 300 ms, and drag-and-drop reordering that keeps linked events
 * in order. It subscribes to static events of the drag-drop library and of InternalEvents in the
 * constructor. Unloaded detaches those handlers, and each Loaded detaches and then attaches again,
 * so they don't pile up. During a drag, OnDrawInsertionLineEvent clamps the target index to the
 * range from SetDropRange and draws the line red when the index was out of range. OnDropEvent then
 * moves the selected events to insertIndex and saves, unless the line is red.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using GongSolutions.Wpf.DragDrop;
using Welbevia.Macros.Common.TranslationHelper;
using Welbevia.Macros.Common.Utilities;
using Welbevia.Macros.Plugins.Macro.EventViewModels;

namespace Welbevia.Macros.Plugins.Macro
{
    /// <summary>
    /// Interaction logic for MacroView.xaml
    /// </summary>
    public partial class MacroView : UserControl
    {
        /// <summary>
        /// True while the insert popup's context menu is open, so leaving the grid line does not
        /// close the popup under the menu.
        /// </summary>
        bool contextMenuOpened;
        /// <summary>
        /// Started when the pointer enters a grid line and stopped when it leaves. It is not
        /// stopped in Timer_Tick, so while the pointer stays, each tick opens the popup and sets
        /// the selection again.
        /// </summary>
        DispatcherTimer timer;
        /// <summary>
        /// Target list index for an insertion, or -1 for none. It is written both by hovering an
        /// item and by drawing the drag insertion line.
        /// </summary>
        int insertIndex;
        /// <summary>
        /// True while the head grid line above the first item is hovered, so the tick clears the
        /// selection instead of selecting insertIndex.
        /// </summary>
        bool isHead;

        public MacroView()
        {
            InitializeComponent();
            contextMenuOpened = false;
            InsertButtonPopup.ContextMenuOpening += Popup_ContextMenuOpening;
            InsertButtonPopup.ContextMenuClosing += Popup_ContextMenuClosing;
            insertIndex = -1;
            isHead = false;
            timer = new DispatcherTimer();
            timer.Tick += Timer_Tick;
            timer.Interval = TimeSpan.FromMilliseconds(300);

            DropTargetInsertionAdorner.OnDrawInsertionLine += OnDrawInsertionLineEvent;
            DefaultDropHandler.OnDropEvent += OnDropEvent;
            GongSolutions.Wpf.DragDrop.DragDrop.OnDropLeaveEvent += OnDropLeaveEvent;

            InternalEvents.OnThemeChangedEvent += InternalEvents_OnThemeChangedEvent;
            // Applies the current theme right away, not only on the next change.
            InternalEvents_OnThemeChangedEvent(Common.Clients.UiCentralClient.GetInstance().CurrentTheme);

            InternalEvents.OnUpdateLocalizationEvent += InternalEvents_OnUpdateLocalizationEvent;
            InternalEvents_OnUpdateLocalizationEvent();

            Loaded += MacroView_Loaded;
            Unloaded += MacroView_Unloaded;
        }

        private void MacroView_Loaded(object sender, RoutedEventArgs e)
        {
            // Detaching first keeps the constructor's subscriptions or a previous load from being
            // doubled. Removing a handler that is not attached does nothing.
            MacroView_Unloaded(sender, e);
            DropTargetInsertionAdorner.OnDrawInsertionLine += OnDrawInsertionLineEvent;
            DefaultDropHandler.OnDropEvent += OnDropEvent;
            GongSolutions.Wpf.DragDrop.DragDrop.OnDropLeaveEvent += OnDropLeaveEvent;
            InternalEvents.OnThemeChangedEvent += InternalEvents_OnThemeChangedEvent;
            InternalEvents.OnUpdateLocalizationEvent += InternalEvents_OnUpdateLocalizationEvent;
            InternalEvents_OnThemeChangedEvent(Common.Clients.UiCentralClient.GetInstance().CurrentTheme);
            InternalEvents_OnUpdateLocalizationEvent();
        }

        private void MacroView_Unloaded(object sender, RoutedEventArgs e)
        {
            DropTargetInsertionAdorner.OnDrawInsertionLine -= OnDrawInsertionLineEvent;
            DefaultDropHandler.OnDropEvent -= OnDropEvent;
            GongSolutions.Wpf.DragDrop.DragDrop.OnDropLeaveEvent -= OnDropLeaveEvent;
            InternalEvents.OnThemeChangedEvent -= InternalEvents_OnThemeChangedEvent;
            InternalEvents.OnUpdateLocalizationEvent -= InternalEvents_OnUpdateLocalizationEvent;
        }

        private void InternalEvents_OnUpdateLocalizationEvent() 
        {
            NoMacroSelectedNotification.Text = TranslationManager.Instance.Translate(nameof(NoMacroSelectedNotification)) as string;
            NoMacroEventNotification.Text = TranslationManager.Instance.Translate(nameof(NoMacroEventNotification)) as string;
        }

        private void InternalEvents_OnThemeChangedEvent(Ixtelin.AccountManager.UiTheme theme)
        {
            // Runs the style change on the application's UI thread. Invoke blocks the caller until
            // it finishes.
            Application.Current.Dispatcher.Invoke(() => 
            {
                switch (theme)
                {
                    case Ixtelin.AccountManager.UiTheme.Dark:
                        loadingPopupButton.Style = this.FindResource("IxtelinBusyAnimation.Dark") as Style;
                        break;
                    case Ixtelin.AccountManager.UiTheme.Light:
                    // Any theme other than Dark, including unlisted values, gets the light
                    // animation.
                    default:
                        loadingPopupButton.Style = this.FindResource("IxtelinBusyAnimation.Light") as Style;
                        break;
                }
            });
        }

        // open insert popup after 300 ms
        private void Timer_Tick(object sender, EventArgs e)
        {
            InsertButtonPopup.IsOpen = true;
            // On the head line the selection is cleared (-1); otherwise the item last hovered is
            // selected.
            EventsListBox.SelectedIndex = isHead ? -1 : insertIndex;
        }

        private void Popup_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            contextMenuOpened = true;
        }

        private void Popup_ContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
            contextMenuOpened = false;
            // Now that the menu is gone, closes the popup if the pointer is on neither it nor its
            // target.
            TryToClosePopup();
        }

        // first gridline will be on top of item, so hover mouse to action button will show insert button popup
        private void InsertGridLine_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            timer.Start();
            InsertButtonPopup.PlacementTarget = sender as UIElement;
        }

        // first gridline's parent is placed on the top, change its behavior
        private void InsertGridLineHead_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            timer.Start();
            InsertButtonPopup.PlacementTarget = sender as UIElement;
            isHead = true;
        }

        private void InsertGridLine_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // if left before reaching timer, stop
            timer.Stop();
            isHead = false;

            // While the context menu is open the popup stays open; closing the menu makes the
            // close attempt instead.
            if (contextMenuOpened)
                return;

            TryToClosePopup();
        }

        private void TryToClosePopup()
        {
            if (!InsertButtonPopup.IsOpen)
                return;
            // isn't going to insert popup
            if (!InsertButtonPopup.IsMouseOver && !InsertButtonPopup.PlacementTarget.IsMouseOver)
                InsertButtonPopup.IsOpen = false;
        }

        private void EventsListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Marked handled so the selection change does not bubble to parent controls.
            e.Handled = true;
            InsertButtonPopup.IsOpen = false;
            contextMenuOpened = false;

            List<IMacroEventViewModel> temp = new List<IMacroEventViewModel>();
            // Copies the selection into a new list, so the view model gets its own list.
            foreach (IMacroEventViewModel item in EventsListBox.SelectedItems)
                temp.Add(item);
            if (EventsListBox.DataContext != null)
                (EventsListBox.DataContext as MacroViewModel).SelectedMacroEvents = temp;
            
            // scroll to selected item
            if (EventsListBox.Tag != null && EventsListBox.Tag.ToString() == "True")
                EventsListBox.ScrollIntoView(EventsListBox.SelectedItem);
        }

        private void EventsListBoxItem_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Records the hovered item's index for the insert popup and its selection.
            insertIndex = EventsListBox.Items.IndexOf((sender as ListBoxItem).Content);
        }

        private void EventsScrollViewer_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // Takes over the wheel only while the vertical scrollbar is shown. The offset changes
            // by Delta, so one standard notch of 120 scrolls 120 units.
            if (EventsScrollViewer.VerticalScrollBarVisibility == ScrollBarVisibility.Visible)
            {
                e.Handled = true;
                EventsScrollViewer.ScrollToVerticalOffset(EventsScrollViewer.VerticalOffset - e.Delta);
            }
        }

        #region ListBoxItem dragging

        /// <summary>
        /// Allowed insertion index range for the current drag. -1 means not yet computed; both are
        /// reset on drop and on drag leave.
        /// </summary>
        int min = -1;
        int max = -1;

        private void OnDrawInsertionLineEvent(int index)
        {
            if (min == -1 || max == -1)
                SetDropRange();

            // An index outside the range is clamped to the nearest edge, and the red stroke marks
            // the drop as refused.
            if (index < min)
            {
                index = min;
                insertPath.Stroke = Brushes.Red;
            }
            else if (index > max)
            {
                index = max;
                insertPath.Stroke = Brushes.Red;
            }
            else
                insertPath.Stroke = new BrushConverter().ConvertFromString("#73bb00") as SolidColorBrush;
            // An index equal to Count means after the last item, so the line is drawn from the
            // last container. Example: with 5 items, index 5 gives itemIndex 4, y grows by 48 and
            // insertIndex becomes 5.
            int itemIndex = index == EventsListBox.Items.Count ? index - 1 : index;
            // Null when the item has no generated container, and then the line is not moved.
            UIElement listBoxItem = EventsListBox.ItemContainerGenerator.ContainerFromIndex(itemIndex) as UIElement;
            if (listBoxItem != null)
            {
                double y = listBoxItem.TranslatePoint(new Point(), mainGrid).Y;
                insertIndex = itemIndex;
                if (itemIndex != index)
                {
                    y += 48;
                    ++insertIndex;
                }
                insertPath.Margin = new Thickness(0, y - 50, 0, 0);
                insertPath.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Narrows min and max so a dragged event can't cross its linked partner or land inside
        /// another pair of the same kind. Example: a selected loop start at 2 whose end at 6 is not
        /// selected gives max = 6.
        /// </summary>
        private void SetDropRange()
        {
            min = 0;
            max = EventsListBox.Items.Count;

            // limited to only fit linked event (i.e. loop, mouse up/down)
            // linked events can be the same type and have the same description
            foreach (IMacroEventViewModel e in EventsListBox.SelectedItems)
            {
                if (e.LinkedViewModel != null && !EventsListBox.SelectedItems.Contains(e.LinkedViewModel))
                {
                    int index = EventsListBox.Items.IndexOf(e);
                    int linkedIndex = EventsListBox.Items.IndexOf(e.LinkedViewModel);
                    if (index < linkedIndex)
                        max = Math.Min(linkedIndex, max);
                    else
                        min = Math.Max(linkedIndex + 1, min);
                }
            }

            foreach (IMacroEventViewModel e in EventsListBox.SelectedItems)
            {
                int index = EventsListBox.Items.IndexOf(e);
                // Scans backward for an event with the same Type, Description and Action. If that
                // event's partner lies before this item, min moves just past the partner. Setting
                // i to min also ends the scan, because i then drops below min.
                for (int i = index - 1; i >= min; i--)
                {
                    IMacroEventViewModel insert = EventsListBox.Items.GetItemAt(i) as IMacroEventViewModel;
                    if (insert.Type != e.Type || insert.Description != e.Description)
                        continue;
                    if ("Keystroke" == e.Type && (e as KeystrokeViewModel).Action == (insert as KeystrokeViewModel).Action)
                    {
                        int linkedIndex = EventsListBox.Items.IndexOf(insert.LinkedViewModel);
                        if (linkedIndex < index)
                            i = min = linkedIndex + 1;   // make this item out of linked pair
                    }
                    else if ("MouseButton" == e.Type && (e as MouseButtonViewModel).Action == (insert as MouseButtonViewModel).Action)
                    {
                        int linkedIndex = EventsListBox.Items.IndexOf(insert.LinkedViewModel);
                        if (linkedIndex < index)
                            i = min = linkedIndex + 1;   // make this item out of linked pair
                    }
                }
                // Mirrors the backward scan. Setting i to linkedIndex - 1 and max to linkedIndex
                // ends the loop on the next check.
                for (int i = index + 1; i < max; i++)
                {
                    IMacroEventViewModel insert = EventsListBox.Items.GetItemAt(i) as IMacroEventViewModel;
                    if (insert.Type != e.Type || insert.Description != e.Description)
                        continue;
                    if ("Keystroke" == e.Type && (e as KeystrokeViewModel).Action == (insert as KeystrokeViewModel).Action)
                    {
                        int linkedIndex = EventsListBox.Items.IndexOf((insert as KeystrokeViewModel).LinkedViewModel);
                        if (linkedIndex > index)
                        {
                            i = linkedIndex - 1;   // make this item out of linked pair
                            max = linkedIndex;
                        }
                    }
                    else if ("MouseButton" == e.Type && (e as MouseButtonViewModel).Action == (insert as MouseButtonViewModel).Action)
                    {
                        int linkedIndex = EventsListBox.Items.IndexOf((insert as MouseButtonViewModel).LinkedViewModel);
                        if (linkedIndex > index)
                        {
                            i = linkedIndex - 1;   // make this item out of linked pair
                            max = linkedIndex;
                        }
                    }
                }
            }
        }

        private void OnDropEvent()
        {
            // reset
            min = -1;
            max = -1;
            insertPath.Visibility = Visibility.Hidden;

            // A red line means the index was clamped, so the drop is dropped and the order stays
            // as it was. The check compares the brush instance by reference.
            if (insertPath.Stroke == Brushes.Red)
                return;

            List<IMacroEventViewModel> list = new List<IMacroEventViewModel>();
            foreach (var eve in EventsListBox.SelectedItems)
                list.Add(eve as IMacroEventViewModel);
            // Sorted by current position, so the moved events keep their relative order.
            list.Sort((a, b) => EventsListBox.Items.IndexOf(a).CompareTo(EventsListBox.Items.IndexOf(b)));

            var vm = EventsListBox.DataContext as MacroViewModel;
            
            foreach (var item in list)
            {
                // Each removal before the target shifts the target up by one. Example: with
                // insertIndex 5, moving the items at 1 and 3 lowers it to 3, and they are
                // reinserted at 3 and 4.
                int index = vm.MacroEvents.IndexOf(item);
                vm.MacroEvents.RemoveAt(index);
                if (index < insertIndex)
                    --insertIndex;
            }

            foreach (var item in list)
                vm.MacroEvents.Insert(insertIndex++, item);

            // Saves the new order right away through the view model's Save command.
            vm.Save.Execute(null);
        }

        private void OnDropLeaveEvent()
        {
            // reset
            min = -1;
            max = -1;
            insertPath.Visibility = Visibility.Hidden;
        }
        #endregion

        // place countdown popup on screen center when minimized, otherwise over the main grid
        private void popupCountdown_Opened(object sender, EventArgs e)
        {
            if (mainGrid == null)
                return;
            if (Application.Current.MainWindow.WindowState == WindowState.Minimized)
            {
                popupCountdown.Placement = System.Windows.Controls.Primitives.PlacementMode.Absolute;
                // When the main window is minimized, centres the popup on the primary screen using
                // the countdown panel's size.
                popupCountdown.HorizontalOffset = (SystemParameters.FullPrimaryScreenWidth - spCountdown.Width) / 2;
                popupCountdown.VerticalOffset = (SystemParameters.FullPrimaryScreenHeight - spCountdown.Height) / 2;
            }
            else
            {
                popupCountdown.Placement = System.Windows.Controls.Primitives.PlacementMode.Center;
                popupCountdown.PlacementTarget = mainGrid;
                popupCountdown.HorizontalOffset = 0;
                popupCountdown.VerticalOffset = -50;
            }
        }

        // swallow the S key in the events list
        private void EventsListBox_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.S)
                e.Handled = true;
        }
    }
}
