/*
 * Pairs four device events with four methods that raise them, so one shared instance lets callers
 * trigger notifications and subscribers listen through the same interface.
 */
using Contract.Common;

namespace Common.Feature.ModeLib
{
    public interface IFeatureModeEvents
    {
        event OnModeChanged PreDriverModeEvent;
        event OnModeChanged PostDriverModeEvent;
        event OnModeChanged PreFirmwareModeEvent;
        event OnModeChanged PostFirmwareModeEvent;

        void PreDriverMode(Device device);
        void PostDriverMode(Device device);
        void PreFirmwareMode(Device device);
        void PostFirmwareMode(Device device);
    }
}
