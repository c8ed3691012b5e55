using Common.DeviceDetection;
using Common.Internal;

namespace Controller.DeviceLib
{
    /// <summary>
    /// The state DeviceController reads: the logger and the shared connected-device list.
    /// </summary>
    public partial class DeviceController
    {
        private readonly ITextLogger _logger;

        /// <summary>
        /// The singleton connected-device list (registered by Common.DeviceDetection); read on each
        /// request, never changed here.
        /// </summary>
        private readonly IThreadSafeList<ConnectedDevice> _devices;
    }
}
