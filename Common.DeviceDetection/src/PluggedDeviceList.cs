/*
 * A thread-safe list of PluggedDevice entries whose only addition is its own name for the
 * ThreadSafeList base.
 */
namespace Common.DeviceDetection
{
    using Internal;

    public class PluggedDeviceList : ThreadSafeList<PluggedDevice>
    {
        public PluggedDeviceList(ITextLogger logger) : base(logger)
        {
        }

        protected override string Name
        {
            get { return "PluggedDeviceList"; }
        }
    }
}
