using System.Windows.Controls;
using System.Windows.Input;
using Welbevia.Macros.Common.TranslationHelper;
using Welbevia.Macros.Common.Utilities;

namespace Welbevia.Macros.Plugins.MacroList
{
    /// <summary>
    /// Interaction logic for MacroListView.xaml
    /// </summary>
    public partial class MacroListView : UserControl
    {
        bool isMacroEditing = false;

        public MacroListView()
        {
            InitializeComponent();

            InternalEvents.OnMacroListItemEditingEvent += InternalEvents_OnMacroListItemEditingEvent;
            InternalEvents.OnScrollToMacroEvent += InternalEvents_OnScrollToMacroEvent;
            InternalEvents.OnUpdateLocalizationEvent += InternalEvents_OnUpdateLocalizationEvent;
            // Sets the notice text once here, since no localization event may fire before the view
            // is shown.
            InternalEvents_OnUpdateLocalizationEvent();
        }

        void InternalEvents_OnMacroListItemEditingEvent(bool editing)
        {
            isMacroEditing = editing;
        }

        private void InternalEvents_OnScrollToMacroEvent()
        {
            if (MacrosListBox.SelectedItem != null)
                MacrosListBox.ScrollIntoView(MacrosListBox.SelectedItem);
        }

        private void InternalEvents_OnUpdateLocalizationEvent()
        {
            NoMacroNotification.Text = TranslationManager.Instance.Translate("NoMacroNotification") as string;
        }

        private void MacrosListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Deferred at Background priority so the selection finishes settling before the source
            // is pushed.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(
              System.Windows.Threading.DispatcherPriority.Background,
              new System.Action(() => UpdateMacroEventsUI()));
        }

        private void UpdateMacroEventsUI()
        {
            // Shows the wait cursor until the list has caught up with the new selection.
            UiServices.SetBusyState();

            // Force updates when selection has changed. Must be done this was because we don't know to which property the element is bounded to.
            MacrosListBox.GetBindingExpression(ListBox.SelectedItemProperty).UpdateSource();
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (scrollViewer.VerticalScrollBarVisibility == ScrollBarVisibility.Visible)
            {
                // If ListBox has VerticalScrollBarVisibility set to visible it won't call the parent ScrollViewers scroll event at the bottom so do it.
                e.Handled = true;
                // Delta is positive when the wheel turns away from the user, so subtracting it
                // scrolls up; one notch is usually 120 units.
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
            }
        }

        private void MacrosListBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Swallows the S key unless a macro is being edited, so it does not reach the list
            // box.
            if (!isMacroEditing && e.Key == Key.S)
            {
                e.Handled = true;
            }
        }
    }
}
