using SimpleInjector;
using SimpleInjector.Advanced;
using SimpleInjector.Packaging;

namespace Resolver.Storage.DefaultMappingsLib
{
    /// <summary>
    /// A package that registers all default device mapping services into SimpleInjector.
    /// </summary>

    public class DefaultMappingsPackage : IPackage
    {
        /// <summary>
        /// Registers this DefaultMappingsPackage in the specified <paramref name="container"/>.
        /// </summary>
        /// <param name="container">The container to register the services in.</param>
        public void RegisterServices(Container container)
        {
            // The resolver is appended to a collection of feature resolvers rather than registered
            // alone, so other resolvers of the same type can coexist. The singleton lifestyle
            // keeps one cache shared by all consumers.
            container.AppendToCollection(
                typeof(Common.Internal.IDataFeatureResolver<Contract.DefaultMappingsLib.DefaultMappings>),
                Lifestyle.Singleton.CreateRegistration<DefaultMappingsResolver>(container));
        }
    }
}
