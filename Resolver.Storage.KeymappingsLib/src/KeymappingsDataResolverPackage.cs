using Common.MappingsLib;

// These packaging components are part of the SimpleInjector.Packaging NuGet package.
// Please see http://simpleinjector.org/packaging for more information.
namespace Resolver.Storage.KeymappingsLib
{
    using SimpleInjector;
    using SimpleInjector.Advanced;
    using SimpleInjector.Packaging;

    // Packages are a great way to encapsulate (i.e. hide) configuration details 
    // and to group related registrations. 
    // For more information about packages and auto-registration, see: 
    // https://simpleinjector.readthedocs.io/en/latest/howto.html#auto-registration-of-types-found-in-an-assembly
    public class KeymappingsDataResolverPackage : IPackage
    {
        /// <summary>
        /// The resolver is appended to the IDataKeymappingsResolver collection as a singleton, so a
        /// single instance serves every caller.
        /// </summary>
        public void RegisterServices(Container container)
        {
            container.AppendToCollection(typeof(IDataKeymappingsResolver), Lifestyle.Singleton.CreateRegistration<KeymappingsDataResolver>(container));
        }
    }
}
