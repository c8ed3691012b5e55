/*
 * Configurator with no device behind it: it stores the given instance on the base class and
 * rejects every command.
 */
using Common.Internal;
using Common.FirmwareCheckLib;
using Common.DeviceDetection;
using Common.Configurator;

namespace Configurator.NoDevice
{
    public class NoDevice : BaseConfigurator
    {
        public NoDevice(ITextLogger logger, IThreadSafeList<ConnectedDevice> connectedDevices, NoDeviceInstance instance) : base(logger, connectedDevices)
        {
            base.DeviceInstance = instance;
        }

        /// <summary>
        /// Reports every command, of any feature and result type, as not carried out.
        /// </summary>
        public override bool DoCommand<TFeature, TResult>(IConfiguratorCommand<TFeature, TResult> command)
        {
            return false;
        }
    }
}
