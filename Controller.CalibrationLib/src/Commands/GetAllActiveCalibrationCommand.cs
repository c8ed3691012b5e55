/*
 * Get-all command typed to return calibrations as a List<Calibration>. Its behaviour comes from
 * the base class, and the factory builds it with only the logger.
 */
using Common.Internal;
using Contract.Audio.CalibrationLib;
using Controller.BaseController;
using System.Collections.Generic;

namespace Controller.CalibrationLib.Commands
{
    public class GetAllActiveCalibrationCommand : BaseAdvancedFeatureGetAllCommand<Calibration, List<Calibration>>
    {
        public GetAllActiveCalibrationCommand(ITextLogger logger) : base(logger)
        {
        }
    }
}
