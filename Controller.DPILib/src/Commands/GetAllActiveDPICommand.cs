using Common.Internal;
using Contract.DPILib;
using Controller.BaseController;
using System.Collections.Generic;

namespace Controller.DPILib.Commands
{
    /// <summary>
    /// Gets the DPI of all devices
    /// </summary>
    public class GetAllActiveDPICommand : BaseAdvancedFeatureGetAllCommand<DPI, List<DPI>>
    {
        #region Constructor

        /// <summary>
        /// Constructor for the GetAllActiveDPICommand
        /// </summary>
        /// <param name="logger">Instance of the Logger class</param>
        public GetAllActiveDPICommand(ITextLogger logger) : base(logger) { }

        #endregion
    }
}
