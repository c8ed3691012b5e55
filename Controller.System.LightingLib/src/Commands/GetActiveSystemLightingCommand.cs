/*
 * Command that fetches the SystemLighting of one device; the generic base class does all the work,
 * and this type only fixes its type arguments.
 */
using Common.Internal;
using Contract.Common;
using Controller.BaseController;

namespace Controller.System.LightingLib.Commands
{
	public class GetActiveSystemLightingCommand
		: BaseAdvancedFeatureGetByDeviceCommand<Contract.System.LightingLib.SystemLighting, Contract.System.LightingLib.SystemLighting>
	{
		public GetActiveSystemLightingCommand(ITextLogger logger, Device device)
			: base(logger, device)
		{
		}
	}
}
