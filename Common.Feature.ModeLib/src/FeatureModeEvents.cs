/*
 * Raises four device notifications on request: each method invokes the event of the same name and
 * passes the given device along. Calling a method with no subscribers does nothing.
 */
using Contract.Common;

namespace Common.Feature.ModeLib
{
    public class FeatureModeEvents : IFeatureModeEvents
    {
        public event OnModeChanged PreDriverModeEvent;
        public event OnModeChanged PostDriverModeEvent;
        public event OnModeChanged PreFirmwareModeEvent;
        public event OnModeChanged PostFirmwareModeEvent;

        public void PostDriverMode(Device device)
        {
            // Handlers run synchronously on the caller's thread in subscription order; an
            // exception from one propagates out of this call and skips the handlers after it.
            PostDriverModeEvent?.Invoke(device);
        }

        public void PostFirmwareMode(Device device)
        {
            PostFirmwareModeEvent?.Invoke(device);
        }

        public void PreDriverMode(Device device)
        {
            PreDriverModeEvent?.Invoke(device);
        }

        public void PreFirmwareMode(Device device)
        {
            PreFirmwareModeEvent?.Invoke(device);
        }
    }
}
