using Common.Internal;
using Contract.LedBrightnessLib;
using SimpleInjector;
using SimpleInjector.Advanced;
using SimpleInjector.Packaging;

namespace Resolver.Storage.LedBrightnessLib
{
    /// <summary>
    /// DLL module loader for the LED brightness feature resolver.
    /// </summary>
    public class LedBrightnessDataResolverPackage : IPackage
    {
        /// <summary>
        /// Module loader.
        /// </summary>
        /// <param name="container">Simpleinjector container.</param>
        public void RegisterServices(Container container)
        {
            // Appended as a singleton to the feature resolver collection, so cache state is shared
            // across all consumers.
            container.AppendToCollection(typeof(IDataFeatureResolver<LedBrightness>), Lifestyle.Singleton.CreateRegistration<LedBrightnessDataResolver>(container));
        }
    }
}
