/*
 * Shows a macro picker for a group event, visible only while the list's Tag reads "Group". On each
 * Tag change both bindings are cleared. When the Tag matches, ItemsSource is bound to Macros and
 * SelectedItem to SelectedMacro.SelectedMacroEvent.Macro, both against the inherited DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Welbevia.Macros.Common.UserControls.PropertyComponents
{
    /// <summary>
    /// Interaction logic for GroupProperty.xaml
    /// </summary>
    public partial class GroupProperty : UserControl
    {
        public GroupProperty()
        {
            InitializeComponent();

            // We will get notified about changes in the Tag property.
            System.ComponentModel.DependencyPropertyDescriptor.FromProperty(Control.TagProperty, typeof(FrameworkElement)).AddValueChanged(groupListBox, ListBox_TagChanged);
        }

        private void ListBox_TagChanged(object sender, EventArgs e)
        {
            // Both bindings are cleared before the Tag check, so a Tag that stops matching leaves
            // the list unbound and hidden.
            BindingOperations.ClearBinding(groupListBox, ComboBox.ItemsSourceProperty);
            BindingOperations.ClearBinding(groupListBox, ComboBox.SelectedItemProperty);

            this.Visibility = Visibility.Collapsed;

            if (groupListBox.Tag != null)
            {
                if (groupListBox.Tag.ToString() == "Group" )
                {
                    groupListBox.SetBinding(ComboBox.ItemsSourceProperty, new Binding()
                    {
                        Path = new PropertyPath("Macros"),
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });

                    // With PropertyChanged, a new selection is written to the event's Macro as
                    // soon as it is picked, with no commit step.
                    groupListBox.SetBinding(ComboBox.SelectedItemProperty, new Binding()
                    {
                        Path = new PropertyPath("SelectedMacro.SelectedMacroEvent.Macro"),
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        NotifyOnSourceUpdated = true
                    });

                    this.Visibility = Visibility.Visible;
                }
            }
        }
    }
}
