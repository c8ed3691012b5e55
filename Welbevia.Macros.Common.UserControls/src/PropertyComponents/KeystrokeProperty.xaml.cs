/*
 * Captures one key press as the selected macro event's description, written as a scan code and an
 * extended flag. A global keyboard hook exists only while the text box has focus. Typed text and
 * pastes are blocked, so the hook handler is the only writer. The Tag decides whether the box is
 * bound and visible.
 */
using Gma.System.MouseKeyHook;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace Welbevia.Macros.Common.UserControls.PropertyComponents
{
    /// <summary>
    /// Interaction logic for KeystrokeProperty.xaml
    /// </summary>
    public partial class KeystrokeProperty : UserControl
    {
        private IKeyboardMouseEvents globalHook;

        public KeystrokeProperty()
        {
            InitializeComponent();
            DataObject.AddPastingHandler(valueTextBox, TextBoxPastingEventHandler);

            var tagChange = DependencyPropertyDescriptor.FromProperty(TagProperty, typeof(FrameworkElement));
            tagChange.AddValueChanged(valueTextBox, TextBox_TagChanged);
        }

        private void TextBox_TagChanged(object sender, EventArgs e)
        {
            // The binding is rebuilt on each Tag change, and only the Tag "Keystroke" binds
            // Description and shows the control.
            BindingOperations.ClearBinding(valueTextBox, TextBox.TextProperty);
            Visibility = Visibility.Collapsed;

            if (valueTextBox.Tag != null && valueTextBox.Tag.ToString() == "Keystroke")
            {
                // PropertyChanged pushes each captured key to Description as soon as the text is
                // set.
                valueTextBox.SetBinding(TextBox.TextProperty, new Binding("SelectedMacroEvent.Description")
                {
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    NotifyOnSourceUpdated = true,
                });

                Visibility = Visibility.Visible;
            }
        }

        private void valueTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // All typed characters are swallowed, so the text changes only through the hook
            // handler.
            e.Handled = true;
        }

        private void valueTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            SetupHooks();
        }

        private void valueTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            RemoveHooks();
        }

        private void TextBoxPastingEventHandler(object sender, DataObjectPastingEventArgs e)
        {
            e.CancelCommand();
        }

        private void SetupHooks()
        {
            // A new hook is created on each focus and disposed on lost focus, so setup and removal
            // must alternate.
            globalHook = Hook.GlobalEvents();
            globalHook.KeyDownExt += GlobalHook_KeyDownExt;
        }

        private void RemoveHooks()
        {
            globalHook.KeyDownExt -= GlobalHook_KeyDownExt;
            globalHook.Dispose();
        }

        private void GlobalHook_KeyDownExt(object sender, KeyEventArgsExt e)
        {
            // The hook sees keys system-wide, so it ignores them unless this box has keyboard
            // focus.
            if (!valueTextBox.IsKeyboardFocused)
            {
                return;
            }

            // Handled stops the key from going on to other handlers. A scan code of 30 that is not
            // extended becomes "30 False".
            e.Handled = true;
            var strKey = string.Format("{0} {1}", e.ScanCode, e.IsExtended);

            if (!strKey.Equals(valueTextBox.Text))
            {
                // The text is set through the dispatcher only when it differs, so repeats of the
                // same key cause no update.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    valueTextBox.Text = strKey;
                }));
            }
        }
    }
}
