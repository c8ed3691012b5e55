using Common.Configurator;
using Common.Internal;
using Contract.KeymappingsLib;
using Controller.BaseController;

namespace Controller.KeymappingsLib.Commands
{
    /// <summary>
    /// Put Active Keymappings command for Keymappings.
    /// </summary>
    public class PutActiveKeymappingsCommand : BaseAdvancedFeaturePutByFeatureCommand<Keymappings, bool>
    {
        /// <summary>
        /// Initializes a new instance of the PutActiveKeymappingsCommand class.
        /// </summary>
        /// <param name="logger">TextLogger instance.</param>
        /// <param name="item">The feature item.</param>
        public PutActiveKeymappingsCommand(ITextLogger logger, Keymappings item)
            : base(logger, item)
        {
        }
    }
}
