/*
 * Adds the system lighting resolver as a singleton to the container's collection of
 * IDataFeatureResolver<SystemLighting>, beside any other resolvers appended there.
 */
using Common.Internal;
using Contract.System.LightingLib;
using SimpleInjector;
using SimpleInjector.Advanced;
using SimpleInjector.Packaging;

namespace Resolver.Storage.System.LightingLib
{
    public class SystemLightingDataResolverPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.AppendToCollection(typeof(IDataFeatureResolver<SystemLighting>),
                Lifestyle.Singleton.CreateRegistration<SystemLightingDataResolver>(container));
        }
    }
}
