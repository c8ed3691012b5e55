/*
 * Put command that passes a single Calibration to its base put-by-feature command and is typed to
 * report a bool result.
 */
using Common.Internal;
using Contract.Audio.CalibrationLib;
using Controller.BaseController;

namespace Controller.CalibrationLib.Commands
{
    public class PutActiveCalibrationCommand : BaseAdvancedFeaturePutByFeatureCommand<Calibration,bool>
    {
        public PutActiveCalibrationCommand(ITextLogger logger, Calibration item) : base(logger,item)
        {

        }

    }
}
