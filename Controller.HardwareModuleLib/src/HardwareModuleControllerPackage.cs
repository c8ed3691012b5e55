using SimpleInjector;
using SimpleInjector.Packaging;
using Common.Configurator;
using Common.Internal;
using Contract.HardwareModuleLib;

namespace Controller.HardwareModuleLib
{
    /// <summary>
    /// IOC container for the HardwareModule
    /// </summary>
    public class HardwareModuleControllerPackage : IPackage
    {
        /// <summary>
        /// Registers the service with the container
        /// </summary>
        /// <param name="container">the IOC container</param>
        public void RegisterServices(Container container)
        {
            // The controller asks for ICommandFactory<HardwareModuleCommandFactory>, so this
            // mapping is what lets the container construct it.
            container.Register<ICommandFactory<HardwareModuleCommandFactory>, HardwareModuleCommandFactory>();
        }
    }
}
