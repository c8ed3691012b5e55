/*
 * Registers SnipeModeDataResolver with SimpleInjector as one entry in the collection of
 * IDataFeatureResolver<SnipeMode>.
 */
using Common.Internal;
using Contract.System.SnipeModeLib;
using SimpleInjector;
using SimpleInjector.Advanced;
using SimpleInjector.Packaging;

namespace Resolver.Storage.System.SnipeModeLib
{
    /// <summary>
    /// Contains component registered to SimpleInjector
    /// </summary>
    public class SnipeModeDataResolverPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // A singleton means every consumer shares one instance and therefore one cache.
            container
                .AppendToCollection(typeof(IDataFeatureResolver<SnipeMode>),
                    Lifestyle.Singleton.CreateRegistration<SnipeModeDataResolver>(container));
        }
    }
}
