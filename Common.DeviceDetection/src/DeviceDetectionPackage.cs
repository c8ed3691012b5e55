/*
 * Registers the device-detection types as singletons. DeviceDetection and DeviceDetectionFilter
 * therefore receive the same connected-device and filter lists, and the dummy-device file is read
 * only once.
 */
namespace Common.DeviceDetection
{
    using SimpleInjector;
    using SimpleInjector.Packaging;

    public class DeviceDetectionPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<Internal.IThreadSafeList<ConnectedDevice>, ConnectedDeviceList>(SimpleInjector.Lifestyle.Singleton);
            container.Register<Internal.IThreadSafeList<PluggedDevice>, PluggedDeviceList>(SimpleInjector.Lifestyle.Singleton);
            container.Register<Internal.IThreadSafeList<DeviceFilter>, DeviceFilterList>(SimpleInjector.Lifestyle.Singleton);
            // DeviceDetection's constructor starts the native manager, so resolving it begins
            // detection.
            container.Register<IDeviceDetection, DeviceDetection>(SimpleInjector.Lifestyle.Singleton);
            container.Register<IDeviceDetectionFilter, DeviceDetectionFilter>(SimpleInjector.Lifestyle.Singleton);
            container.Register<IDummyDeviceManager, DummyDeviceManager>(SimpleInjector.Lifestyle.Singleton);
        }
    }
}
