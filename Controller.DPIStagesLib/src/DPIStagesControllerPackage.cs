using Common.Configurator;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Controller.DPIStagesLib
{
    /// <summary>
    /// Registers the command factory into the SimpleInjector container
    /// </summary>
    public class DPIStagesControllerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // Lets the container resolve DPIStagesController's ICommandFactory<DPIStagesCommandFactory> argument.
            container.Register<ICommandFactory<DPIStagesCommandFactory>, DPIStagesCommandFactory>();
        }
    }
}
