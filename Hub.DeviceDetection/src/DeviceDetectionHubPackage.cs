/*
 * Registers the client list and the manager as container singletons, so every hub instance shares
 * one of each.
 */
using Common.Internal;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Hub.DeviceDetection
{
	public class DeviceDetectionHubPackage : IPackage
	{
		public void RegisterServices(Container container)
		{
			container.Register<IThreadSafeList<DeviceDetectionClient>, DeviceDetectionClientList>(Lifestyle.Singleton);
			container
				.Register<IHubManager<DeviceDetectionManager >, DeviceDetectionManager >(Lifestyle.Singleton);
		}
	}
}
