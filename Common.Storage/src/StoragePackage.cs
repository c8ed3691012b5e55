/*
 * Registers the storage services with the SimpleInjector container as singletons, so each resolves
 * to one shared instance.
 */
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Common.Storage
{
	public class StoragePackage : IPackage
	{
		public void RegisterServices(Container container)
		{
			container.Register<Utility>(Lifestyle.Singleton);

			container.Register<IServerWriter, BrisaRiaFileWriter>(Lifestyle.Singleton);
			container.Register<IStorageID, StorageIDImpl>(Lifestyle.Singleton);
		}
	}
}
