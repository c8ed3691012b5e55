/*
 * Defines the command that fetches every DefaultMappings record as a List<DefaultMappings>; it
 * adds no logic and passes only the logger to its generic base command.
 */
using System.Collections.Generic;
using Common.Internal;
using Contract.DefaultMappingsLib;
using Controller.BaseController;

namespace Controller.DefaultMappingsLib.Commands
{
    public class GetAllDefaultMappingsCommand : BaseAdvancedFeatureGetAllCommand<DefaultMappings, List<DefaultMappings>>
    {
        public GetAllDefaultMappingsCommand(ITextLogger logger) : base(logger)
        {
        }
    }
}
