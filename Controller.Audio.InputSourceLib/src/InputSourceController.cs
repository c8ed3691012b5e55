/*
 * Exposes the input source feature as Web API actions. The get action resolves a device handle
 * through the configurator manager and passes the device to the base read path. The put action
 * sends a posted input source to the base write path. A SimpleInjector package registers the
 * command factory this controller's constructor receives.
 */
using Common.Configurator;
using Common.Internal;
using Contract.Audio.InputSourceLib;
using Controller.Audio.InputSourceLib.Commands;
using Controller.BaseController;
using SimpleInjector.Packaging;
using System.Web.Http;

namespace Controller.Audio.InputSourceLib
{
    public class InputSourceController : BaseAdvancedFeatureController<InputSourceCommandFactory>
    {
        public InputSourceController(ITextLogger logger, IConfiguratorManager manager, ICommandFactory<InputSourceCommandFactory> factory)
            : base(logger, manager, factory)
        {
        }

        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle)
        {
            var device = _manager.FindDevice(handle);
            // These type arguments must match the read command's types, or the factory's cast
            // yields null.
            return DoGetByDevice<InputSource, InputSource>(device);
        }

        [ActionName("putbyfeature")]
        public IHttpActionResult Put([FromBody] InputSource item)
        {
            return DoPutByFeature<InputSource, bool>(item);
        }
    }


    public class InputSourceControllerPackage : IPackage
    {
        public void RegisterServices(SimpleInjector.Container container)
        {
            // Registered without a lifestyle, so SimpleInjector's default transient lifestyle
            // creates a new factory on each resolution.
            container.Register<ICommandFactory<InputSourceCommandFactory>, InputSourceCommandFactory>();
        }
    }
}
