/*
 * Edits the duration of a mouse-movement macro event, and is shown only while the text box's Tag
 * reads "MouseMovement". A Tag change drops any old binding and binds Text to
 * SelectedMacroEvent.Duration through a DelayConverter. Typed and pasted input both go through the
 * same character check in IsTextAllowed. The value is written back on focus loss or when Enter is
 * pressed.
 */
using Welbevia.Macros.Common.MVVM;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Welbevia.Macros.Common.UserControls.PropertyComponents
{
    /// <summary>
    /// Interaction logic for DurationProperty.xaml
    /// </summary>
    public partial class DurationProperty : UserControl
    {
        public DurationProperty()
        {
            InitializeComponent();

            // We will get notified about changes in the Tag property.
            System.ComponentModel.DependencyPropertyDescriptor.FromProperty(Control.TagProperty, typeof(FrameworkElement)).AddValueChanged(valueTextBox, TextBox_TagChanged);
        }

        private void TextBox_TagChanged(object sender, EventArgs e)
		{
            BindingOperations.ClearBinding(valueTextBox, TextBox.TextProperty);

            // The control is collapsed by default, so any Tag other than "MouseMovement",
            // including null, hides it.
            this.Visibility = Visibility.Collapsed;


            if (valueTextBox.Tag != null)
            {
                if (valueTextBox.Tag.ToString() == "MouseMovement")
                {
                    valueTextBox.SetBinding(TextBox.TextProperty, new Binding()
                    {
                        Path = new PropertyPath("SelectedMacroEvent.Duration"),
                        Converter = new DelayConverter(),
                        UpdateSourceTrigger = UpdateSourceTrigger.LostFocus,
                        NotifyOnSourceUpdated = true
                    });

                    this.Visibility = Visibility.Visible;
                }
            }
        }

        private void valueTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Blocks the keystroke when the typed text holds any character other than a digit, '.'
            // or '-'.
            e.Handled = !IsTextAllowed(e.Text);
        }

        private void valueTextBox_PastingEventHandler(object sender, DataObjectPastingEventArgs e)
        {
            // A paste that is not text is cancelled outright; a text paste must pass the same
            // check as typing.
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
            // Only the characters are checked, not the shape of a number. For example, "1.-2"
            // passes and "1a" fails, and an empty string has no match, so it is allowed.
            Regex regex = new Regex("[^0-9.-]+");
            return !regex.IsMatch(text);
        }

        private void valueTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                // Enter pushes the text to the source at once instead of waiting for focus loss.
                BindingExpression be = BindingOperations.GetBindingExpression(valueTextBox, TextBox.TextProperty);
                be.UpdateSource();
            }
        }
    }
}
