/*
 * Restricts a text box to integer input and binds its Text to a path supplied through a dependency
 * property. The BindingPath callback forwards each new value to a write-only CLR setter, which
 * rebuilds the binding on the inner InputTextBox. Typing and pasting are each filtered by
 * int.TryParse.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Welbevia.Macros.Common.UserControls
{
    /// <summary>
    /// Represents an Int-Only Textbox UserControl
    /// </summary>
    public partial class IntOnlyTextBox
    {
        public static readonly DependencyProperty BindingPathProperty = DependencyProperty.Register("BindingPath",
            typeof (string), typeof (IntOnlyTextBox),
            new PropertyMetadata(string.Empty, onBindingPathPropertyChanged));

        public IntOnlyTextBox()
        {
            InitializeComponent();
            // Pasted text does not go through PreviewTextInput, so clipboard content is checked
            // separately here.
            DataObject.AddPastingHandler(InputTextBox, TextBoxPastingEventHandler);
        }

        private static void onBindingPathPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((d as IntOnlyTextBox)).BindingPath = (string) e.NewValue;
        }

        public string BindingPath
        {
            set
            {
                if (value == null)
                {
                    BindingOperations.ClearBinding(InputTextBox, TextBox.TextProperty);
                }
                else
                {
                    var binding = new Binding(value);
                    // PropertyChanged pushes each accepted keystroke to the source at once, not
                    // only when focus is lost.
                    binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                    InputTextBox.SetBinding(TextBox.TextProperty, binding);
                }
            }
        }

        /// <summary>
        /// Allows only integers in TextBox
        /// </summary>
        private void InputTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int x = 0;
            // Only the typed chunk is parsed, not the resulting text: "7" passes, while "-" or "."
            // alone is swallowed.
            if (!int.TryParse(e.Text, out x))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Prevent pasting of non-integers in TextBox
        /// </summary>
        private void TextBoxPastingEventHandler(object sender, DataObjectPastingEventArgs e)
        {
            int x = 0;
            // Non-string clipboard data gives null, which TryParse rejects, so that paste is
            // cancelled; "42" pastes, "4a" does not.
            if (!int.TryParse((string) e.DataObject.GetData(typeof (string)), out x))
            {
                e.CancelCommand();
            }
        }
    }
}
