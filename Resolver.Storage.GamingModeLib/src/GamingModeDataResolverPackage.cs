/*
 * Adds the gaming-mode resolver to the IDataFeatureResolver<GamingMode> collection as a singleton,
 * so all consumers share one instance and its callback subscription.
 */
using Common.Internal;
using Contract.GamingModeLib;
using SimpleInjector;
using SimpleInjector.Advanced;
using SimpleInjector.Packaging;

namespace Resolver.Storage.GamingModeLib
{
    public class GamingModeDataResolverPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.AppendToCollection(typeof(IDataFeatureResolver<GamingMode>), Lifestyle.Singleton.CreateRegistration<GamingModeDataResolver>(container));
        }
    }
}
