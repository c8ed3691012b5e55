using Common.Internal;
using Contract.LedBrightnessWirelessLib;
using SimpleInjector;
using SimpleInjector.Advanced;
using SimpleInjector.Packaging;

namespace Resolver.Storage.LedBrightnessWirelessLib
{
    /// <summary>
    /// DLL module loader for the wireless LED brightness feature resolver.
    /// </summary>
    public class LedBrightnessWirelessDataResolverPackage : IPackage
    {
        /// <summary>
        /// Module loader.
        /// </summary>
        /// <param name="container">Simpleinjector container.</param>
        public void RegisterServices(Container container)
        {
            // Appended as a singleton to the feature resolver collection, so cache state is shared
            // across all consumers.
            container.AppendToCollection(typeof(IDataFeatureResolver<LedBrightnessWireless>), Lifestyle.Singleton.CreateRegistration<LedBrightnessWirelessDataResolver>(container));
        }
    }
}
