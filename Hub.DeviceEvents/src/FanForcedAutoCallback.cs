/*
 * Relays fan forced-auto changes in two ways. The SR path passes the raw handle straight to its
 * event. FanForcedAutoChanged first resolves the handle to a device through the configurator
 * manager and raises its event with that device, logging any failure on that path instead of
 * throwing.
 */
using Common.Configurator;
using Common.DeviceCallbacks;
using Common.Internal;
using System.Reflection;

namespace Hub.DeviceEvents
{
    public class FanForcedAutoCallback : IFanForcedAutoCallback
    {
        private readonly ITextLogger _logger;
        private readonly IConfiguratorManager _configManager;

        public event OnFanForcedAutoChangedSR FanForcedAutoChangedEventSR;
        public event OnFanForcedAutoChanged FanForcedAutoChangedEvent;

        public FanForcedAutoCallback(ITextLogger logger, IConfiguratorManager configManager)
        {
            _logger = logger;
            _configManager = configManager;
        }

        public void FanForcedAutoChangedSR(long handle, bool isForce)
        {
            FanForcedAutoChangedEventSR?.Invoke(handle, isForce);
        }

        public void FanForcedAutoChanged(long handle, bool isForce)
        {
            // Method name obtained by reflection and used as the prefix of every log message
            // below.
            var lastCall = MethodBase.GetCurrentMethod().Name;

            try
            {
                if (_configManager == null)
                {
                    _logger.Error($"{lastCall}: _configManager is null.");
                    return;
                }

                // A handle with no matching device raises nothing and only logs an error, so
                // subscribers never receive a null device.
                var device = _configManager.FindDevice(handle);
                if (device != null)
                {
                    _logger.Debug($"{lastCall}: Device is found, invoking FanForcedAutoChangedEvent.");

                    FanForcedAutoChangedEvent?.Invoke(device, isForce);
                }
                else
                {
                    _logger.Error($"{lastCall}: Device is null.");
                }
            }
            catch (System.Exception e)
            {
                _logger.Error($"{lastCall}: {e.Message}.");
            }
        }
    }
}
