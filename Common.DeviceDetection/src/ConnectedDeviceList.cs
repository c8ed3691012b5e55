/*
 * A thread-safe list of ConnectedDevice whose only addition is its own name for the ThreadSafeList
 * base.
 */
namespace Common.DeviceDetection
{
    using Internal;

    public class ConnectedDeviceList : ThreadSafeList<ConnectedDevice>
    {
        public ConnectedDeviceList(ITextLogger logger) : base(logger)
        {
        }

        protected override string Name
        {
            get { return "ConnectedDeviceList"; }
        }
    }
}
