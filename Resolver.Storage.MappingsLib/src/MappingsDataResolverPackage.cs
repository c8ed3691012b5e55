/*
 * Registers MappingsDataResolver with a SimpleInjector container, adding it as a singleton to the
 * IDataMappingsResolver collection.
 */
using Common.MappingsLib;
using SimpleInjector;
using SimpleInjector.Advanced;
using SimpleInjector.Packaging;


namespace Resolver.Storage.MappingsLib
{
	public class MappingsDataResolverPackage : IPackage
	{
		public void RegisterServices(Container container)
		{
			// Appending keeps any other IDataMappingsResolver registrations in the same
			// collection.
			container.AppendToCollection(typeof(IDataMappingsResolver), Lifestyle.Singleton.CreateRegistration<MappingsDataResolver>(container));
		}
	}
}
