using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Common.Internal;
using Contract.KeymappingsLib;
using Controller.BaseController;

namespace Controller.KeymappingsLib.Commands
{
    /// <summary>
    /// Get Active Keymappings command for GetAll situations.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", 
        Justification = "The underscore is used for members to differentiate them from parameters.")]
    public class GetAllActiveKeymappingsCommand : BaseAdvancedFeatureGetAllCommand<Keymappings, List<Keymappings>>
    {
        /// <summary>
        /// Initializes a new instance of the GetAllActiveKeymappingsCommand class.
        /// </summary>
        /// <param name="logger">TextLogger instance to be set.</param>
        public GetAllActiveKeymappingsCommand(ITextLogger logger)
            : base(logger)
        {
        }
    }
}
