/*
 * Registers the performance-mode resolver with the SimpleInjector container.
 */
using Common.Internal;
using Contract.System.PerformanceModeLib;
using SimpleInjector;
using SimpleInjector.Advanced;
using SimpleInjector.Packaging;

namespace Resolver.Storage.System.PerformanceModeLib
{
    public class PerformanceModeDataResolverPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // Appended to the IDataFeatureResolver<PerformanceMode> collection as a singleton, so
            // consumers of that collection share one instance and its cache.
            container.AppendToCollection(typeof(IDataFeatureResolver<PerformanceMode>),
                Lifestyle.Singleton.CreateRegistration<PerformanceModeDataResolver>(container));
        }
    }
}
