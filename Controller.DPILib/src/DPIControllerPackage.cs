using Common.Configurator;
using Contract.DPILib;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Controller.DPILib
{
    /// <summary>
    /// Registers the command factory into the SimpleInjector container
    /// </summary>
    public class DPIControllerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // Lets the container resolve DPIController's ICommandFactory<DPICommandFactory>
            // argument.
            container.Register<ICommandFactory<DPICommandFactory>, DPICommandFactory>();
        }
    }
}
