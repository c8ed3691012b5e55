using System.Windows.Controls;

namespace Welbevia.Macros.Common.UserControls
{
    /// <summary>
    /// Interaction logic for EventComboBox.xaml
    /// </summary>
    public partial class EventComboBox : UserControl
    {
        /// <summary>
        /// The control's visuals come entirely from its XAML, and this constructor only loads that
        /// XAML.
        /// </summary>
        public EventComboBox()
        {
            InitializeComponent();
        }
    }
}
