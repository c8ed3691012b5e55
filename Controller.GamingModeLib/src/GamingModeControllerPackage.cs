using Common.Configurator;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Controller.GamingModeLib
{
    /// <summary>
    /// Registers the command factory into the SimpleInjector container
    /// </summary>
    public class GamingModeControllerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // Lets the container resolve GamingModeController's ICommandFactory<GamingModeCommandFactory> argument.
            container.Register<ICommandFactory<GamingModeCommandFactory>, GamingModeCommandFactory>();
        }
    }
}
