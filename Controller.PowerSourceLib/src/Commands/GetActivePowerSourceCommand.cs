/*
 * Command that reads one device's power source, typed PowerSource as both feature and result, with
 * all its behaviour inherited from the base class.
 */
using Common.Configurator;
using Common.Internal;
using Controller.BaseController;
using Contract.Common;
using Contract.PowerSourceLib;

namespace Controller.PowerSourceLib.Commands {
    public class GetActivePowerSourceCommand : BaseAdvancedFeatureGetByDeviceCommand<PowerSource, PowerSource>
    {
        public GetActivePowerSourceCommand(ITextLogger logger, Device device) : base(logger, device) { }
    }
}
