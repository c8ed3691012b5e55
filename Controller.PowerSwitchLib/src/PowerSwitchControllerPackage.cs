/*
 * Registers the power switch command factory with SimpleInjector, so a request for its factory
 * interface gets a PowerSwitchCommandFactory.
 */
using Common.Configurator;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Controller.PowerSwitchLib
{
    public class PowerSwitchControllerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<ICommandFactory<PowerSwitchCommandFactory>, PowerSwitchCommandFactory>();
        }
    }
}
