/*
 * Binds the by-device get command base to Mappings as both feature and result type, adding no
 * logic of its own.
 */
using Contract.Common;
using Contract.MappingsLib;
using Common.Configurator;
using Common.Internal;
using Controller.BaseController;

namespace Controller.MappingsLib.Commands
{
	public class GetActiveMappingsCommand : BaseAdvancedFeatureGetByDeviceCommand<Mappings, Mappings>
	{
		public GetActiveMappingsCommand(ITextLogger logger, Device device) 
			: base(logger, device)
		{ }
	}
}
