/*
 * Edits the text of the selected macro's selected event in a text box that is bound only while its
 * Tag is "Text". Any other Tag leaves it unbound and the control hidden. Changes reach the source
 * when the box loses focus or on Enter.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Welbevia.Macros.Common.UserControls.PropertyComponents
{
    /// <summary>
    /// Interaction logic for TextProperty.xaml
    /// </summary>
    public partial class TextProperty : UserControl
    {
        public TextProperty()
        {
            InitializeComponent();

            var tagChange = DependencyPropertyDescriptor.FromProperty(TagProperty, typeof(FrameworkElement));
            tagChange.AddValueChanged(valueTextBox, TextBox_TagChanged);
        }

        private void TextBox_TagChanged(object sender, EventArgs e)
        {            
            // Clearing first means each Tag change rebuilds the binding from scratch.
            BindingOperations.ClearBinding(valueTextBox, TextBox.TextProperty);
            Visibility = Visibility.Collapsed;

            if (valueTextBox.Tag != null && valueTextBox.Tag.ToString() == "Text")
            {
                valueTextBox.SetBinding(TextBox.TextProperty, new Binding("SelectedMacro.SelectedMacroEvent.Text")
                {
                    UpdateSourceTrigger = UpdateSourceTrigger.LostFocus,
                    NotifyOnSourceUpdated = true,
                });

                Visibility = Visibility.Visible;
            }
        }

        private void valueTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Because the trigger is LostFocus, Enter commits the text now instead of waiting
                // for focus loss.
                valueTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
        }
    }
}
