/*
 * Registers BatteryCommandFactory with Simple Injector as its factory interface, using the
 * container's default lifestyle.
 */
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Controller.BatteryLib
{
    public class BatteryControllerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<Common.Configurator.ICommandFactory<BatteryCommandFactory>, BatteryCommandFactory>();
        }
    }
}
