using Common.Internal;
using Contract.System.ScreenRefreshRateLib;
using System.Collections.Generic;
using Controller.BaseController;

namespace Controller.System.ScreenRefreshRateLib.Commands
{
    /// <summary>
    /// The command implementation for getting all active screen refresh rate(s).
    /// </summary>
    public class GetAllActiveScreenRefreshRateCommand :
        BaseAdvancedFeatureGetAllCommand<ScreenRefreshRate, List<ScreenRefreshRate>>
    {
        /// <summary>
        /// GetAllActiveScreenRefreshRateCommand constructor.
        /// </summary>
        /// <param name="logger">Textlogger implementation</param>
        public GetAllActiveScreenRefreshRateCommand(ITextLogger logger) :
            base(logger)
        {
        }
    }
}
