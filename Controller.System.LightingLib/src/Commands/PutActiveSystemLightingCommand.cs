/*
 * Command that writes one SystemLighting item and returns a bool; the base class keeps the item
 * and carries out the write.
 */
using Common.Internal;
using Contract.System.LightingLib;
using Controller.BaseController;

namespace Controller.System.LightingLib.Commands
{
	public class PutActiveSystemLightingCommand
		: BaseAdvancedFeaturePutByFeatureCommand<SystemLighting, bool>
	{
		public PutActiveSystemLightingCommand(Common.Internal.ITextLogger logger, SystemLighting item)
			: base(logger, item)
		{
		}
	}
}
