/*
 * Edits a total duration in a text box that accepts only numeric characters and selects all of its
 * text on focus. Typing and pasting share one character check, and spaces are stripped whenever
 * the text changes. Enter pushes the text through the text box's Text binding.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Welbevia.Macros.Common.UserControls.PropertyComponents
{
    /// <summary>
    /// Interaction logic for TotalDurationProperty.xaml
    /// </summary>
    public partial class TotalDurationProperty : UserControl
    {
        public TotalDurationProperty()
        {
            InitializeComponent();
        }

        private void valueTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(e.Text);
        }

        private void valueTextBox_PastingEventHandler(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String text = (String)e.DataObject.GetData(typeof(String));
                if (!IsTextAllowed(text))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        private bool IsTextAllowed(string text)
        {
            // Allows only digits, '.' and '-', in any order and number; empty text is allowed.
            Regex regex = new Regex("[^0-9.-]+");
            return !regex.IsMatch(text);
        }

        private void valueTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                BindingExpression be = BindingOperations.GetBindingExpression(valueTextBox, TextBox.TextProperty);
                be.UpdateSource();
            }
        }

        /// <summary>
        /// Selecting all on focus, whether it comes by keyboard or by mouse capture, lets the next
        /// keystroke replace the whole value.
        /// </summary>
        private void valueTextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            valueTextBox.SelectAll();
        }

        private void valueTextBox_GotMouseCapture(object sender, MouseEventArgs e)
        {
            valueTextBox.SelectAll();
        }

        private void valueTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            string text = valueTextBox.Text;

            // Spaces are not caught by the PreviewTextInput filter, so they are removed here.
            if (text.Contains(" ") == true)
            {
                int i = valueTextBox.CaretIndex;
                valueTextBox.Text = text.Replace(" ", "");
                // The caret moves back one to stay where the space was. For example, "12 3" with
                // the caret at 3 becomes "123" with the caret at 2; a caret at 0 falls back to one
                // before the end.
                valueTextBox.CaretIndex = i - 1 < 0 ? valueTextBox.Text.Length - 1 : i - 1;
            }
        }
    }
}
