using System.Web.Http;
using Common.Configurator;
using Common.Internal;
using Contract.LedPowerStateLib;
using Controller.BaseController;

namespace Controller.LedPowerStateLib
{
    /// <summary>
    /// Configures the Led Power State.
    /// </summary>
    public class LedPowerStateController : BaseBasicFeatureController<LedPowerStateCommandFactory>
    {
        /// <summary>
        /// Initializes a new <see cref="LedPowerStateController"/> instance.
        /// </summary>
        public LedPowerStateController(ITextLogger logger,
                                IConfiguratorManager manager,
                                ICommandFactory<LedPowerStateCommandFactory> factory) :
            base(logger, manager, factory)
        {
        }

        /// <summary>
        /// Sets the configuration state of the configurable feature.
        /// </summary>
        [ActionName("putbyfeature")]
        public IHttpActionResult Put([FromBody] Contract.LedPowerStateLib.LedPowerState item)
        {
            // The type arguments must be LedPowerState and bool, matching PutLedPowerStateCommand,
            // or the factory's cast yields null.
            return DoPutByFeature<Contract.LedPowerStateLib.LedPowerState, bool>(item);
        }
    }

    /// <summary>
    /// Package class for LedPowerState registration.
    /// </summary>
    public class LedPowerStateControllerPackage : SimpleInjector.Packaging.IPackage
    {
        /// <summary>
        /// Registers the types it exposes into the container.
        /// </summary>
        public void RegisterServices(SimpleInjector.Container container)
        {
            // For injecting specific command factory
            container.Register<ICommandFactory<LedPowerStateCommandFactory>, LedPowerStateCommandFactory>();
        }
    }
}
