using Common.Configurator;
using Common.Internal;
using Controller.BaseController;
using Contract.PowerSourceLib;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Controller.PowerSourceLib {
    /// <summary>
    /// IP class to create and register a controller for Power Source feature in a Simple Injector container.
    /// </summary>
    public class PowerSourceControllerPackage : IPackage
    {
        /// <summary>
        /// Without this registration the controller cannot be constructed, since its factory
        /// parameter has no other binding.
        /// </summary>
        public void RegisterServices(Container container) {
            container.Register<ICommandFactory<PowerSourceCommandFactory>, PowerSourceCommandFactory>();
        }
    }
}
