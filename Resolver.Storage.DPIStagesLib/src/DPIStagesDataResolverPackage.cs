/*
 * Registers DPIStagesDataResolver as a singleton in the container's collection of
 * IDataFeatureResolver<DPIStages> implementations, next to any other resolvers appended there.
 */
using Common.Internal;
using SimpleInjector;
using SimpleInjector.Advanced;
using SimpleInjector.Packaging;

namespace Resolver.Storage.DPIStagesLib
{
    public class DPIStagesDataResolverPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.AppendToCollection(typeof(IDataFeatureResolver<Contract.DPIStagesLib.DPIStages>), Lifestyle.Singleton.CreateRegistration<DPIStagesDataResolver>(container));
        }
    }
}
