/*
 * Registers LinkedGamesResolver as a singleton IDataLinkedGamesResolver, so all consumers share
 * its caches.
 */
using Common.GameManager;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Resolver.Storage.LinkedGameLib
{
    public class LinkedGamesResolverPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<IDataLinkedGamesResolver, LinkedGamesResolver>(Lifestyle.Singleton);
        }
    }
}
