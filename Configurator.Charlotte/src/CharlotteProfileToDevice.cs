/*
 * Copies the stored active profile onto a device. It reads the profile for the device from the
 * data store, then reads each setting for that profile and writes it to the device. A failed
 * setting is logged and skipped, so later settings are still applied. Only missing implementations
 * or a failed profile read return false.
 */
namespace Configurator.Charlotte
{
    using Common.Internal;
    using Contract.Common;
    using Contract.GamingModeLib;
    using Contract.LedBrightnessLib;
    using Contract.MappingsLib;
    using Contract.System.FunctionSwitchLib;
    using Contract.System.LightingLib;
    using Contract.System.PerformanceModeLib;

    public class CharlotteProfileToDevice
    {
        private readonly ITextLogger _logger;
        private readonly DeviceCharlotteFeatureImpl _deviceImpl;
        private readonly DataCharlotteFeatureImpl _dataImpl;

        public CharlotteProfileToDevice(ITextLogger logger,
            DeviceCharlotteFeatureImpl deviceImpl,
            DataCharlotteFeatureImpl dataImpl)
        {
            _logger = logger;
            _deviceImpl = deviceImpl;
            _dataImpl = dataImpl;
        }

        public bool SetActiveProfileToDevice(Device device)
        {
            // Returns false without logging when either implementation is missing.
            if (_deviceImpl == null || _dataImpl == null)
                return false;

            // The profile is keyed by device and filled in by Get through the ref; the null check
            // covers Get replacing it with null.
            var activeProfileSync = new Profile { Device = device };
            if (!_dataImpl.Get(ref activeProfileSync) || activeProfileSync == null)
            {
                _logger.Error("Data - Failed to get active profile.");
                return false;
            }

            var mode = new GamingMode { Profile = activeProfileSync };
            // Short-circuiting means Set runs only after Get has filled the mode, so the device
            // never gets an unread object; either failure gives the same log line.
            if (!_dataImpl.Get(ref mode) || !_deviceImpl.Set(mode))
            {
                _logger.Error("Failed to set active gaming mode.");
            }

            var uiSetting = new Contract.System.FunctionSwitchLib.FunctionSwitch
            {
                Profile = activeProfileSync
            };

            if (!_dataImpl.Get(ref uiSetting) || !_deviceImpl.Set(uiSetting))
            {
                _logger.Error("Failed to set active function switch.");
            }

            var mappingSetting = new Mappings
            {
                Profile = activeProfileSync
            };

            if (!_dataImpl.Get(ref mappingSetting) || !_deviceImpl.Set(mappingSetting))
            {
                _logger.Error("Failed to set active mappings.");
            }

            var systemLighting = new SystemLighting { Profile = activeProfileSync };

            // System lighting wins; LED brightness is read and written only when no system
            // lighting data exists for the profile, never both.
            if (!_dataImpl.Get(ref systemLighting))
            {
                var ledBrightness = new LedBrightness { Profile = activeProfileSync };

                if (!_dataImpl.Get(ref ledBrightness) || !_deviceImpl.Set(ledBrightness))
                {
                    _logger.Error("Failed to set active ledbrightness.");
                }
            }
            else
            {
                if (!_deviceImpl.Set(systemLighting))
                {
                    _logger.Error("Failed to set active system lighting.");
                }
            }

            var performanceMode = new PerformanceMode
            {
                Profile = activeProfileSync
            };

            if (!_dataImpl.Get(ref performanceMode) || !_deviceImpl.Set(performanceMode))
            {
                _logger.Error("Failed to set active performance mode.");
            }
            // True means the profile was read, not that every setting reached the device.
            return true;
        }
    }
}
