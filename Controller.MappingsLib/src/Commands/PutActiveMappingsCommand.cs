/*
 * Binds the by-feature put command base to Mappings, with a bool result; no logic added.
 */
using Contract.MappingsLib;
using Common.Internal;
using Controller.BaseController;

namespace Controller.MappingsLib.Commands
{
	public class PutActiveMappingsCommand : BaseAdvancedFeaturePutByFeatureCommand<Mappings, bool>
	{
		public PutActiveMappingsCommand(ITextLogger logger, Mappings item) 
			: base(logger, item)
		{ }
	}
}
