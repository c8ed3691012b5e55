/*
 * Shows the control only while the event-type combo box has index 1, 2, 4 or 5 selected, and
 * collapses it for every other index, including no selection (-1).
 */
using System.Windows;
using System.Windows.Controls;

namespace Welbevia.Macros.Common.UserControls.PropertyComponents
{
    /// <summary>
    /// Interaction logic for EventTypeProperty.xaml
    /// </summary>
    public partial class EventTypeProperty : UserControl
    {
        public EventTypeProperty()
        {
            InitializeComponent();
        }

        private void mainComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The control is collapsed first, so any index outside the four listed ones leaves it
            // hidden.
            Visibility = Visibility.Collapsed;

            // Indexes of event types with properties
            if (mainComboBox.SelectedIndex == 1 ||
                mainComboBox.SelectedIndex == 2 ||
                mainComboBox.SelectedIndex == 4 ||
                mainComboBox.SelectedIndex == 5)
                Visibility = Visibility.Visible;
        }
    }
}
