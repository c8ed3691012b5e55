/*
 * Defines the command that fetches one DefaultMappings for a given Device; it adds no logic and
 * passes the logger and that device to its base command.
 */
using Common.Internal;
using Contract.Common;
using Contract.DefaultMappingsLib;
using Controller.BaseController;

namespace Controller.DefaultMappingsLib.Commands
{
    public class GetDefaultMappingsCommand : BaseAdvancedFeatureGetByDeviceCommand<DefaultMappings, DefaultMappings>
    {
        public GetDefaultMappingsCommand(ITextLogger logger, Device device) : base(logger, device)
        {
        }
    }
}
