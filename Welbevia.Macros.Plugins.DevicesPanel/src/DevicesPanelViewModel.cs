/*
 * Exposes the panel state to bindings by forwarding each property to a model created in the
 * constructor, raising a change notification after every assignment.
 */
using Welbevia.Macros.Common.MVVM;
using System.Collections.ObjectModel;

namespace Welbevia.Macros.Plugins.DevicesPanel
{
    public class DevicesPanelViewModel : ObservableObject
    {
        private DevicesPanelModel devicesPanelM;

        public DevicesPanelViewModel()
        {
            devicesPanelM = new DevicesPanelModel();
        }

        public ObservableCollection<DeviceViewModel> ConnectedDevices
        {
            get { return devicesPanelM.ConnectedDevices; }
            // This notifies only when the whole collection is replaced; items added or removed in
            // place are reported by the collection's own events.
            set { devicesPanelM.ConnectedDevices = value; RaisePropertyChanged("ConnectedDevices"); }
        }

        public DeviceViewModel SelectedDevice
        {
            get { return devicesPanelM.SelectedDevice; }
            // The notification is raised even when the same device is assigned again, since there
            // is no equality check first.
            set { devicesPanelM.SelectedDevice = value; RaisePropertyChanged("SelectedDevice"); }
        }
    }
}
