using System;

namespace Contract.Feature.Mode
{
    /// <summary>
    /// The values FeatureMode.Mode takes (a UInt32, so these are plain constants that switch and
    /// compare with it). DEVICE, DRIVER and FIRMWARE are the modes Common.Configurator's refresh
    /// commands set (RefreshSettingsCommand 2: push the active profile to the device,
    /// RefreshDriverCommand 3, RefreshFirmwareCommand 4). SLED, which configurators accept without
    /// action, has no setter in the service code; 1 is the free value below them.
    /// </summary>
    public static class Mode
    {
        public const UInt32 SLED = 1u;
        public const UInt32 DEVICE = 2u;
        public const UInt32 DRIVER = 3u;
        public const UInt32 FIRMWARE = 4u;
    }
}
