/*
 * Adds one shared singleton FunctionSwitchDataResolver to the collection of feature resolvers for
 * FunctionSwitch, so every consumer of that collection uses the same cache.
 */
using Contract.System.FunctionSwitchLib;
using SimpleInjector;
using SimpleInjector.Advanced;
using SimpleInjector.Packaging;
using Common.Internal;

namespace Resolver.Storage.System.FunctionSwitchLib
{
    public class FunctionSwitchDataResolverPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.AppendToCollection(typeof(IDataFeatureResolver<FunctionSwitch>),
                Lifestyle.Singleton.CreateRegistration<FunctionSwitchDataResolver>(container));

        }
    }
}
