/*
 * Defines the two commands the factory creates for the Battery feature. Their behaviour comes
 * wholly from the base advanced-feature commands: one is bound to a device and yields a Battery,
 * the other yields a list.
 */
using System.Collections.Generic;
using Common.Configurator;
using Common.Internal;
using Contract.BatteryLib;
using Contract.Common;
using Controller.BaseController;

namespace Controller.BatteryLib.Commands
{
    public class GetActiveBatteryCommand : BaseAdvancedFeatureGetByDeviceCommand<Battery, Battery>
    {
        public GetActiveBatteryCommand(ITextLogger logger, Device device)
            : base(logger, device) { }
    }

    public class GetAllActiveBatteryCommand : BaseAdvancedFeatureGetAllCommand<Battery, List<Battery>>
    {
        public GetAllActiveBatteryCommand(ITextLogger logger)
            : base(logger) { }
    }
}
