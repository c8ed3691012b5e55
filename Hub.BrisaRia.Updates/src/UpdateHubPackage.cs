/*
 * Registers the updates manager and its client list as SimpleInjector singletons, so every hub
 * instance shares one manager holding that one list.
 */
using Common.Internal;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Hub.BrisaRia.Updates
{
    public class UpdateHubPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<IUpdatesManager, UpdatesHubManager>(Lifestyle.Singleton);
            container.Register<IThreadSafeList<UpdatesClient>, UpdatesClientList>(Lifestyle.Singleton);
        }
    }
}
