/*
 * Binds the get-all command base to Mappings, collecting results as a List of Mappings; no logic
 * added.
 */
using System.Collections.Generic;
using Contract.MappingsLib;
using Common.Internal;
using Controller.BaseController;

namespace Controller.MappingsLib.Commands
{
	public class GetAllActiveMappingsCommand : BaseAdvancedFeatureGetAllCommand<Mappings, List<Mappings>>
	{
		public GetAllActiveMappingsCommand(ITextLogger logger) 
			: base(logger)
		{ }
	}
}
