/*
 * Command that fetches SystemLighting for all devices as a List; it only passes the logger and its
 * type arguments to the base class.
 */
using Common.Internal;
using Contract.System.LightingLib;
using Controller.BaseController;
using System.Collections.Generic;

namespace Controller.System.LightingLib.Commands
{
	public class GetAllActiveSystemLightingCommand
		: BaseAdvancedFeatureGetAllCommand<SystemLighting, List<SystemLighting>>
	{
		public GetAllActiveSystemLightingCommand(ITextLogger logger)
			: base(logger)
		{
		}
	}
}
