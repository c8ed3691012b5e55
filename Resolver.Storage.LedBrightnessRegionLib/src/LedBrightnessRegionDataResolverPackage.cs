/*
 * Wires the LED brightness region resolver into a SimpleInjector container.
 */
using SimpleInjector;
using SimpleInjector.Advanced;
using SimpleInjector.Packaging;
using Common.Storage;
using Common.Storage.Basic;
using Contract.Common;
using Contract.LedBrightnessRegionLib;
using Common.ProfileLib;
using Common.BrisaRia.Accounts;

namespace Resolver.Storage.LedBrightnessRegionLib
{
    public class LedBrightnessRegionDataResolverPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // Registered as a singleton appended to the IDataFeatureResolver collection, so
            // consumers receive it alongside other registered resolvers.
            container.AppendToCollection(typeof(Common.Internal.IDataFeatureResolver<LedBrightnessRegion>),
                Lifestyle.Singleton.CreateRegistration<LedBrightnessRegionDataResolver>(container));
        }
    }
}
