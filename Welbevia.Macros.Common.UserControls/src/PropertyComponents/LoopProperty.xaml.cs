/*
 * Edits a loop event's repeat count, visible only while the text box's Tag reads "Loop". Each Tag
 * change rebinds Text to SelectedMacroEvent.Count. Typing and pasting are both screened with
 * float.TryParse in the current culture, and Enter or focus loss commits the value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Welbevia.Macros.Common.UserControls.PropertyComponents
{
    /// <summary>
    /// Interaction logic for LoopProperty.xaml
    /// </summary>
    public partial class LoopProperty : UserControl
    {
        public LoopProperty()
        {
            InitializeComponent();

            // We will get notified about changes in the Tag property.
            System.ComponentModel.DependencyPropertyDescriptor.FromProperty(Control.TagProperty, typeof(FrameworkElement)).AddValueChanged(valueTextBox, TextBox_TagChanged);

            //Limit the Count to only floats and overwrite copy/paste shenangians
			DataObject.AddPastingHandler(valueTextBox, (valueTextBox_PastingEventHandler));
        }

        private void TextBox_TagChanged(object sender, EventArgs e)
        {
            BindingOperations.ClearBinding(valueTextBox, TextBox.TextProperty);

            this.Visibility = Visibility.Collapsed;

            if (valueTextBox.Tag != null)
            {
                if (valueTextBox.Tag.ToString() == "Loop")
                {
                    valueTextBox.SetBinding(TextBox.TextProperty, new Binding()
                    {
                        Path = new PropertyPath("SelectedMacroEvent.Count"),
                        UpdateSourceTrigger = UpdateSourceTrigger.LostFocus,
                        NotifyOnSourceUpdated = true
                    });

                    this.Visibility = Visibility.Visible;
                }
            }
        }

        private void valueTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // only number is passed
            float count = 0;
            // Only the newly typed characters are parsed, not the whole resulting text. Typing "5"
            // passes, while a lone "." or "-" fails to parse and is blocked, so those characters
            // cannot be typed one at a time.
            if (!float.TryParse(e.Text, out count))
                e.Handled = true;
        }

		private void valueTextBox_PastingEventHandler(object sender, DataObjectPastingEventArgs e)
		{
			float count = 0;
			// A paste is kept only if the whole pasted string parses as a float: "2.5" is accepted
			// and "abc" is cancelled.
			if (!float.TryParse((string)e.DataObject.GetData(typeof(string)), out count))
				e.CancelCommand();
		}

		private void valueTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                // Enter commits the text to Count immediately rather than on focus loss.
                BindingExpression be = BindingOperations.GetBindingExpression(valueTextBox, TextBox.TextProperty);
                be.UpdateSource();
            }
        }
    }
}
