using Common.Configurator;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Controller.DPILimitsLib
{
    /// <summary>
    /// Registers the command factory into the SimpleInjector container
    /// </summary>
    public class DPILimitsControllerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // Lets the container resolve DPILimitsController's ICommandFactory<DPILimitsCommandFactory> argument.
            container.Register<ICommandFactory<DPILimitsCommandFactory>, DPILimitsCommandFactory>();
        }
    }
}
