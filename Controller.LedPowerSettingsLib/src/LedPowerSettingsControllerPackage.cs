using Common.Configurator;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Controller.LedPowerSettingsLib
{
    /// <summary>
    /// Registers the command factory into the SimpleInjector container
    /// </summary>
    public class LedPowerSettingsControllerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // Lets the container resolve LedPowerSettingsController's
            // ICommandFactory<LedPowerSettingsCommandFactory> argument.
            container.Register<ICommandFactory<LedPowerSettingsCommandFactory>, LedPowerSettingsCommandFactory>();
        }
    }
}
