/*
 * Holds the devices panel state: a connected-device collection that starts empty and a selection
 * that starts null.
 */
using System.Collections.ObjectModel;

namespace Welbevia.Macros.Plugins.DevicesPanel
{
    class DevicesPanelModel
    {
        public ObservableCollection<DeviceViewModel> ConnectedDevices { get; set; } = new ObservableCollection<DeviceViewModel>();

        public DeviceViewModel SelectedDevice { get; set; }
    }
}
