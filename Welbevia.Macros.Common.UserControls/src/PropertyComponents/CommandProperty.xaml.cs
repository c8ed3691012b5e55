/*
 * Shows an editable text box for a macro event's command, but only while the text box's Tag reads
 * "Command". Each Tag change rebinds Text to SelectedMacro.SelectedMacroEvent.Command, relative to
 * the inherited DataContext, and sets the control's visibility to match. Edits reach the source on
 * focus loss or when Enter is pressed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Welbevia.Macros.Common.UserControls.PropertyComponents
{
    /// <summary>
    /// Interaction logic for CommandProperty.xaml
    /// </summary>
    public partial class CommandProperty : UserControl
    {
        public CommandProperty()
        {
            InitializeComponent();
            // We will get notified about changes in the Tag property.
            System.ComponentModel.DependencyPropertyDescriptor.FromProperty(Control.TagProperty, typeof(FrameworkElement)).AddValueChanged(valueTextBox, TextBox_TagChanged);
        }

        private void TextBox_TagChanged(object sender, EventArgs e)
        {
            // The old binding is cleared first, so a Tag that no longer matches leaves no live
            // binding behind. The control then stays collapsed unless the check below passes.
            BindingOperations.ClearBinding(valueTextBox, TextBox.TextProperty);

            this.Visibility = Visibility.Collapsed;

            if (valueTextBox.Tag != null)
            {
                if (valueTextBox.Tag.ToString() == "Command")
                {
                    valueTextBox.SetBinding(TextBox.TextProperty, new Binding()
                    {
                        Path = new PropertyPath("SelectedMacro.SelectedMacroEvent.Command"),
                        UpdateSourceTrigger = UpdateSourceTrigger.LostFocus,
                        NotifyOnSourceUpdated = true
                    });

                    this.Visibility = Visibility.Visible;
                }
            }
        }

        private void valueTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                // Enter commits the text at once, because the binding otherwise updates the source
                // only when focus is lost.
                BindingExpression be = BindingOperations.GetBindingExpression(valueTextBox, TextBox.TextProperty);
                be.UpdateSource();
            }
        }
    }
}
