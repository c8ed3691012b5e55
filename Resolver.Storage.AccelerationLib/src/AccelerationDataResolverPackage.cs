/*
 * Registers AccelerationDataResolver as a singleton in the container's
 * IDataFeatureResolver<Acceleration> collection, so consumers receive it through that collection.
 */
namespace Resolver.Storage.AccelerationLib
{
    using SimpleInjector;
    using SimpleInjector.Advanced;
    using SimpleInjector.Packaging;

    using Common.Internal;
    using Common.ProfileLib;
    using Common.BrisaRia;
    using Common.Storage;
    using Common.Storage.Basic;

    using Contract.AccelerationLib;
    using Contract.Common;

    using Resolver.Storage.CacheLib;


    public class AccelerationDataResolverPackage : SimpleInjector.Packaging.IPackage
    {
        public void RegisterServices(Container container)
        {
            container.AppendToCollection(typeof(IDataFeatureResolver<Acceleration>),
                                         Lifestyle.Singleton.CreateRegistration<AccelerationDataResolver>(container));
        }
    }
}
