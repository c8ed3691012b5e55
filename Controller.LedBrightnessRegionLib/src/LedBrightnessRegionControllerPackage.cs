/*
 * Registers LedBrightnessRegionCommandFactory in SimpleInjector so the controller's
 * ICommandFactory<LedBrightnessRegionCommandFactory> constructor argument can be resolved, using
 * the container's default lifestyle.
 */
using Common.Configurator;
using Contract.LedBrightnessRegionLib;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Controller.LedBrightnessRegionLib
{
    public class LedBrightnessRegionControllerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register
                <ICommandFactory<LedBrightnessRegionCommandFactory>, LedBrightnessRegionCommandFactory>();
        }
    }
}
