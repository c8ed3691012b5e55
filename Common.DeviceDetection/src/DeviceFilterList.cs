/*
 * A thread-safe list of DeviceFilter entries whose only addition is its own name for the
 * ThreadSafeList base.
 */
namespace Common.DeviceDetection
{
    using Internal;

    public class DeviceFilterList : ThreadSafeList<DeviceFilter>
    {
        public DeviceFilterList(ITextLogger logger) : base(logger)
        {
        }

        protected override string Name
        {
            get { return "DeviceFilterList"; }
        }
    }
}
