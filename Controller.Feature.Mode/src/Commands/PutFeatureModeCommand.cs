/*
 * Declares the command that writes a FeatureMode and reports a bool result, passing the logger and
 * item to its base class unchanged.
 */
using Common.Internal;
using Contract.Feature.Mode;
using System.Net.Http;
using Controller.BaseController;

namespace Controller.Feature.Mode.Commands
{
    public class PutFeatureModeCommand : BaseBasicFeaturePutByFeatureCommand<FeatureMode, bool>
    {
        public PutFeatureModeCommand(ITextLogger logger, FeatureMode basicLed) : base(logger, basicLed)
        {
        }
    }
}
