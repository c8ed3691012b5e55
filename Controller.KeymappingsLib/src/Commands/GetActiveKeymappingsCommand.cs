using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Contract.KeymappingsLib;
using Controller.BaseController;

namespace Controller.KeymappingsLib.Commands
{
    /// <summary>
    /// Get Active Keymapping command for Keymappings.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", 
        Justification = "The underscore is used for members to differentiate them from parameters.")]
    public class GetActiveKeymappingsCommand : BaseAdvancedFeatureGetByDeviceCommand<Keymappings, Keymappings>
    {
        /// <summary>
        /// Initializes a new instance of the GetActiveKeymappingsCommand class.
        /// </summary>
        /// <param name="logger">TextLogger instance to be set.</param>
        /// <param name="device">The device to get.</param>
        public GetActiveKeymappingsCommand(ITextLogger logger, Device device)
            : base(logger, device)
        {
        }
    }
}
