/*
 * Declares the command that fetches every feature mode as a List<FeatureMode>, passing the logger
 * to its base class and adding no behaviour of its own.
 */
using Common.Internal;
using Contract.Feature.Mode;
using System.Collections.Generic;
using System.Net.Http;
using Controller.BaseController;

namespace Controller.Feature.Mode.Commands
{
    public class GetAllFeatureModeCommand : BaseBasicFeatureGetAllCommand<FeatureMode, List<FeatureMode>>
    {
        public GetAllFeatureModeCommand(ITextLogger logger) : base(logger)
        {
        }
    }
}
