/*
 * Declares the command that fetches the FeatureMode for a given Device, handing the logger and
 * device to its base class and adding no members.
 */
using Common.Internal;
using Contract.Common;
using Contract.Feature.Mode;
using System.Net.Http;
using Controller.BaseController;

namespace Controller.Feature.Mode.Commands
{
    public class GetFeatureModeCommand : BaseBasicFeatureGetByDeviceCommand<FeatureMode, FeatureMode>
    {
        public GetFeatureModeCommand(ITextLogger logger, Device device) : base(logger, device)
        {
        }
    }
}
