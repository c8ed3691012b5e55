/*
 * Edits the selected macro event's delay in a text box whose binding is rebuilt whenever the box's
 * Tag changes. The control is shown only for a non-null Tag other than "Loop". Typed and pasted
 * input is filtered to digits and dots, and spaces are stripped after the fact. Edits reach the
 * source on focus loss or on Enter.
 */
using Welbevia.Macros.Common.MVVM;
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Welbevia.Macros.Common.UserControls.PropertyComponents
{
    /// <summary>
    /// Interaction logic for DelayProperty.xaml
    /// </summary>
    public partial class DelayProperty : UserControl
    {
        public DelayProperty()
        {
            InitializeComponent();

            // Tag raises no change event of its own, so a property descriptor watches
            // valueTextBox's Tag and re-runs the binding setup on every change.
            var tagChange = DependencyPropertyDescriptor.FromProperty(TagProperty, typeof(FrameworkElement));
            tagChange.AddValueChanged(valueTextBox, TextBox_TagChanged);

            DataObject.AddPastingHandler(valueTextBox, valueTextBox_PastingEventHandler);
        }

        private void TextBox_TagChanged(object sender, EventArgs e)
        {
            // The old binding is cleared and the control hidden first, so a Tag of null or "Loop"
            // leaves the box unbound and collapsed.
            BindingOperations.ClearBinding(valueTextBox, TextBox.TextProperty);
            Visibility = Visibility.Collapsed;

            if (valueTextBox.Tag != null && valueTextBox.Tag.ToString() != "Loop")
            {
                valueTextBox.SetBinding(TextBox.TextProperty, new Binding("SelectedMacroEvent.Delay")
                {
                    Converter = new DelayConverter(),
                    UpdateSourceTrigger = UpdateSourceTrigger.LostFocus,
                    NotifyOnSourceUpdated = true,
                });

                Visibility = Visibility.Visible;
            }
        }

        private void valueTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the input handled drops any composition that contains a character other than
            // 0-9 or '.', such as "5a".
            e.Handled = !IsTextAllowed(e.Text);
        }

        private void valueTextBox_PastingEventHandler(object sender, DataObjectPastingEventArgs e)
        {
            // Pastes that carry no string are cancelled, and so are strings that fail the same
            // filter.
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String text = (String)e.DataObject.GetData(typeof(String));
                if (!IsTextAllowed(text)) e.CancelCommand();
            }
            else
            {
                e.CancelCommand();
            }
        }

        private bool IsTextAllowed(string text)
        {
            Regex regex = new Regex("[^0-9.]+"); //regex that matches disallowed text
            return !regex.IsMatch(text);
        }

        private void valueTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            { 
                // Because the trigger is LostFocus, Enter pushes the text through DelayConverter
                // to the source without the user leaving the box.
                valueTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
        }

        private void valueTextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            valueTextBox.SelectAll();
        }

        private void valueTextBox_GotMouseCapture(object sender, MouseEventArgs e)
        {
            valueTextBox.SelectAll();
        }

        // Don't allows space.
        private void valueTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBoxText = valueTextBox.Text;
            if (textBoxText.Contains(" "))
            {
                // The caret moves back one so it stays after the last kept character: "12 " with
                // the caret at 3 becomes "12" with the caret at 2.
                var index = valueTextBox.CaretIndex;
                valueTextBox.Text = textBoxText.Replace(" ", "");
                valueTextBox.CaretIndex = (index - 1) < 0 ? valueTextBox.Text.Length - 1 : index - 1;
            }
        }
    }
}
