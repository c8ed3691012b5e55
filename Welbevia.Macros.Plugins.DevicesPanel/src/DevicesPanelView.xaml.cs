using System.Windows.Controls;

namespace Welbevia.Macros.Plugins.DevicesPanel
{
    /// <summary>
    /// Interaction logic for DevicesPanelView.xaml: the connected devices of a
    /// DevicesPanelViewModel, one of which can be selected.
    /// </summary>
    public partial class DevicesPanelView : UserControl
    {
        public DevicesPanelView()
        {
            InitializeComponent();
        }
    }
}
