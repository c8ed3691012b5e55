/*
 * Lists the recorded mouse movement points and ties the list's selection to SelectedPoint, but
 * only while the list box's Tag is "MouseMovement". Any other Tag clears both bindings and hides
 * the control.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Welbevia.Macros.Common.UserControls.PropertyComponents
{
    /// <summary>
    /// Interaction logic for MouseMovementProperty.xaml
    /// </summary>
    public partial class MouseMovementProperty : UserControl
    {
        public MouseMovementProperty()
        {
            InitializeComponent();

            var tagChange = DependencyPropertyDescriptor.FromProperty(TagProperty, typeof(FrameworkElement));
            tagChange.AddValueChanged(pointsListBox, ListBox_TagChanged);
        }

        private void ListBox_TagChanged(object sender, EventArgs e)
        {
            // Both bindings are cleared before rebinding, so a Tag change away from
            // "MouseMovement" leaves no stale items or selection link.
            BindingOperations.ClearBinding(pointsListBox, ItemsControl.ItemsSourceProperty);
            BindingOperations.ClearBinding(pointsListBox, Selector.SelectedItemProperty);
            Visibility = Visibility.Collapsed;

            if (pointsListBox.Tag != null && pointsListBox.Tag.ToString() == "MouseMovement")
            {
                pointsListBox.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("MouseMovementPoints")
                {
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                });

                // SelectedItem binds two-way by default. Picking a row sets SelectedPoint, and a
                // change to SelectedPoint selects the row.
                pointsListBox.SetBinding(Selector.SelectedItemProperty, new Binding("SelectedPoint")
                {
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                });

                Visibility = Visibility.Visible;
            }
        }
    }
}
