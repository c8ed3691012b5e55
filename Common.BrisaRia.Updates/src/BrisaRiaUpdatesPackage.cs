/*
 * Registers UpdatesManager as the one shared IUpdates implementation in a SimpleInjector
 * container.
 */
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Common.BrisaRia.Updates
{
    public class BrisaRiaUpdatesPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<IUpdates, UpdatesManager>(Lifestyle.Singleton);
        }
    }
}
