using Common.Configurator;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Controller.DedicatedMatPowerIndicatorLib
{
    /// <summary>
    /// Registers the command factory into the SimpleInjector container
    /// </summary>
    public class DedicatedMatPowerIndicatorControllerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // Lets the container resolve DedicatedMatPowerIndicatorController's ICommandFactory<DedicatedMatPowerIndicatorCommandFactory> argument.
            container.Register<ICommandFactory<DedicatedMatPowerIndicatorCommandFactory>, DedicatedMatPowerIndicatorCommandFactory>();
        }
    }
}
