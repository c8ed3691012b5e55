/*
 * Exposes feature modes over Web API, using a base controller that is fed the feature-mode command
 * factory and a configurator manager.
 */
using Common.Configurator;
using Common.Internal;
using Contract.Feature.Mode;
using System.Web.Http;
using Controller.BaseController;

namespace Controller.Feature.Mode
{
    public class FeatureModeController : BaseBasicFeatureController<FeatureModeCommandFactory>
    {
        public FeatureModeController(ITextLogger logger, IConfiguratorManager manager, ICommandFactory<FeatureModeCommandFactory> factory) : base(logger, manager, factory)
        {
        }

        /// <summary>
        /// The type arguments FeatureMode and bool must match PutFeatureModeCommand, or the
        /// factory's as cast returns null.
        /// </summary>
        [ActionName("putbyfeature")]
        public IHttpActionResult Put([FromBody]FeatureMode item)
        {
            return DoPutByFeature<FeatureMode, bool>(item);
        }
    }
}
