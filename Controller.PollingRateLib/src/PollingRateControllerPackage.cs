using Common.Configurator;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Controller.PollingRateLib
{
    /// <summary>
    /// Registers the command factory into the SimpleInjector container
    /// </summary>
    public class PollingRateControllerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // Lets the container resolve PollingRateController's ICommandFactory<PollingRateCommandFactory> argument.
            container.Register<ICommandFactory<PollingRateCommandFactory>, PollingRateCommandFactory>();
        }
    }
}
