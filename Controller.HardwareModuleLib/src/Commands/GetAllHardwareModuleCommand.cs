using Contract.HardwareModuleLib;
using System.Collections.Generic;
using Common.Internal;
using Controller.BaseController;
using Contract.Common;

namespace Controller.HardwareModuleLib.Commands
{
    /// <summary>
    /// Get all HardwareModules for all devices -- this class extends the BaseAdvancedFeature&lt;Feature&gt;GetAll such that any
    /// device specific implementation is already executed; we can customize more if needed
    /// </summary>
    public class GetAllHardwareModuleCommand : BaseAdvancedFeatureGetAllCommand<HardwareModule, List<HardwareModule>>
    {
        /// <summary>
        /// All retrieval logic comes from the base command; this type only fixes the feature and
        /// result types the factory casts to.
        /// </summary>
        public GetAllHardwareModuleCommand(ITextLogger logger) : base(logger) { }
    }
}
