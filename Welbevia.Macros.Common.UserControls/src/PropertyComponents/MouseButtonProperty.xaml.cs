/*
 * Captures a mouse button by clicking rather than typing, and is shown only while the text box's
 * Tag reads "MouseButton". Typing and pasting are blocked, so GlobalHook_MouseUp is what writes
 * the text. Gaining focus creates a MouseKeyHook application-events hook and subscribes to
 * mouse-up; losing focus unsubscribes and disposes it, so the hook lives only while the box has
 * focus. Each captured button is converted with RzMouseButtonConverter, and the PropertyChanged
 * binding sends it straight to SelectedMacroEvent.Description.
 */
using Welbevia.Macros.Common.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Welbevia.Macros.Common.UserControls.PropertyComponents
{
    /// <summary>
    /// Interaction logic for MouseButtonProperty.xaml
    /// </summary>
    public partial class MouseButtonProperty : UserControl
    {
        /// <summary>
        /// This field is null whenever no hook is active. SetupHooks and RemoveHooks test it, so
        /// calling either one twice does no harm.
        /// </summary>
        Gma.System.MouseKeyHook.IKeyboardMouseEvents globalHook;
        public MouseButtonProperty()
        {
            InitializeComponent();

            //Overwrite copy/paste shenangians
            DataObject.AddPastingHandler(valueTextBox, TextBoxPastingEventHandler);

            // We will get notified about changes in the Tag property.
            System.ComponentModel.DependencyPropertyDescriptor.FromProperty(Control.TagProperty, typeof(FrameworkElement)).AddValueChanged(valueTextBox, TextBox_TagChanged);
        }

        private void TextBox_TagChanged(object sender, EventArgs e)
        {
            BindingOperations.ClearBinding(valueTextBox, TextBox.TextProperty);
            this.Visibility = Visibility.Collapsed;

            if (valueTextBox.Tag != null)
            {
                if (valueTextBox.Tag.ToString() == "MouseButton")
                {
                    // PropertyChanged sends each button the hook writes to the source at once,
                    // with no Enter press or focus loss needed.
                    valueTextBox.SetBinding(TextBox.TextProperty, new Binding()
                    {
                        Path = new PropertyPath("SelectedMacroEvent.Description"),
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        NotifyOnSourceUpdated = true
                    });

                    this.Visibility = Visibility.Visible;
                }
            }
        }

        private void valueTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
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
            // The null check stops a second focus event from creating and subscribing a second
            // hook.
            if (globalHook == null)
            {
                globalHook = Gma.System.MouseKeyHook.Hook.AppEvents();
                globalHook.MouseUp += GlobalHook_MouseUp;
            }
        }

        private void RemoveHooks()
        {
            if (globalHook != null)
            {
                globalHook.MouseUp -= GlobalHook_MouseUp;
                // Dispose releases the hook, and setting the field to null lets the next
                // SetupHooks create a new one.
                globalHook.Dispose();
                globalHook = null;
            }
        }

        private void GlobalHook_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            var strMouseButton = RzMouseButtonConverter.GetRzButton(e.Button).ToString();

            // The write is skipped when the button already matches the text, so clicking the same
            // button again changes neither the text nor the source.
            if (!strMouseButton.Equals(valueTextBox.Text))
            {
                // Fire the event on the dispatcher to ensure thread safety.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, () =>
                {
                    valueTextBox.Text = strMouseButton;
                });
            }
        }

        private void valueTextBox_GotFocus(object sender, MouseEventArgs e)
        {
            SetupHooks();
        }

        private void valueTextBox_LostFocus(object sender, MouseEventArgs e)
        {
            RemoveHooks();
        }
    }
}
