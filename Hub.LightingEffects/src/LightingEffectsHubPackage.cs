/*
 * Registers the client list and the hub manager in the Simple Injector container as singletons. As
 * a result, every hub instance shares one manager and one client list.
 */
using Common.Internal;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Hub.LightingEffects
{
    public class LightingEffectsHubPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<IThreadSafeList<LightingEffectsClient>, LightingEffectsClientList>(Lifestyle.Singleton);
            container.Register<ILightingEffectsHubManager, LightingEffectsHubManager>(Lifestyle.Singleton);
        }
    }
}
