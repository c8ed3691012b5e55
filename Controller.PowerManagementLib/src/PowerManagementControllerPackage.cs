/*
 * Registers the power-management command factory with the Simple Injector container, so requests
 * for ICommandFactory<PowerManagementCommandFactory> resolve to it.
 */
using Common.Configurator;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Controller.PowerManagementLib
{
    public class PowerManagementControllerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<ICommandFactory<PowerManagementCommandFactory>, PowerManagementCommandFactory>();
        }
    }
}
