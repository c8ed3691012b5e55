/*
 * Registers the lighting effects command factory and the controller, as the lighting effects
 * manager, as singletons in the SimpleInjector container.
 */
using Common.LightingLib;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Controller.LightingEffectsLib
{
    public class LightingEffectsControllerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<Common.Configurator.ICommandFactory<LightingEffectsCommandFactory>, LightingEffectsCommandFactory>(Lifestyle.Singleton);
            container.Register<ILightingEffectsManager, LightingEffectsController>(Lifestyle.Singleton);
        }
    }
}
