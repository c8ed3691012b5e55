/*
 * Registers one shared display-setting record with a SimpleInjector container, so every resolver
 * of IDisplaySettingInfo reads and writes the same completion flag and setting value.
 */
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Common.DisplaySettingHandlerLib
{
    public class DisplaySettingHandlerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // Singleton makes state shared; a transient registration would hand out fresh default
            // values on each resolve.
            container.Register<IDisplaySettingInfo, DisplaySettingInfo>(Lifestyle.Singleton);
        }
    }

    public class DisplaySettingInfo : IDisplaySettingInfo
    {
        public bool HasCompleted { get; set; }
        public uint setting { get; set; }
    }

    public interface IDisplaySettingInfo
    {
        bool HasCompleted { get; set; }
        uint setting { get; set; }
    }

    public interface IGetDisplaySettingImpl
    {
        void GetDisplaySetting();
    }
}
