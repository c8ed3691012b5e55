/*
 * Registers the device-events hub's services with a SimpleInjector container as a package. Every
 * registration maps an interface to one concrete class with the Singleton lifestyle, so the
 * container hands out one shared instance per interface. Because the callback classes keep their
 * subscribers in events, the object that raises an event must be the same object that handlers
 * attached to. Singletons make that hold, which lets MockMethodManager, which receives several of
 * these callbacks through its constructor, raise events that reach the same handlers.
 */
using Common.DeviceCallbacks;
using Common.Internal;
using Contract.Audio.InputSourceLib;
using Contract.LightingEffectsLib;
using Contract.MacroLib;
using Contract.MappingsLib;
using Contract.SensorCalibrationLib;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Hub.DeviceEvents
{
    public class DeviceEventsHubPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // The order of these Register calls does not matter, because dependencies are resolved
            // when services are requested. However, every registration must be made before the
            // container first resolves a service, since SimpleInjector locks its registrations at
            // that point.
            container.Register<IThreadSafeList<DeviceEventsClient>, DeviceEventsClientList>(Lifestyle.Singleton);
            container.Register<IHubManager<DeviceEventsHubManager>, DeviceEventsHubManager>(Lifestyle.Singleton);
            container.Register<IMockMethodManager, MockMethodManager>(Lifestyle.Singleton);

            // One singleton per callback interface. Changing any of these to a transient lifestyle
            // would give publishers and subscribers different instances. Events raised on one
            // instance would then never reach handlers attached to another.
            container.Register<IAudioVolumeCallback, AudioVolumeCallback>(Lifestyle.Singleton);
            container.Register<IDPICallback, DPICallback>(Lifestyle.Singleton);
            container.Register<IInterDeviceDPICallback, InterDeviceDPICallback>(Lifestyle.Singleton);
            container.Register<ILaunchProgramCallback, LaunchProgramCallback>(Lifestyle.Singleton);
            container.Register<IProfileCallback, ProfileCallback>(Lifestyle.Singleton);
            container.Register<ILightPacCallback, LightPacCallback>(Lifestyle.Singleton);
            container.Register<ISensorCalibrationCallback, SensorCalibrationCallback>(Lifestyle.Singleton);
            container.Register<IMacroCallback, MacroCallback>(Lifestyle.Singleton);
            container.Register<ITextBlockCallback, TextBlockCallback>(Lifestyle.Singleton);
            container.Register<IKeymapSwitchCallback, KeymapSwitchCallback>(Lifestyle.Singleton);
            container.Register<IInterDeviceCallback, InterDeviceCallback>(Lifestyle.Singleton);
            container.Register<IGUIDCallback, GUIDCallbackHandler>(Lifestyle.Singleton);
            container.Register<IGameModeCallback, GameModeCallbackHandler>(Lifestyle.Singleton);
            container.Register<IWindowsCommandCallback, WindowsCommandCallback>(Lifestyle.Singleton);
            container.Register<IBrightnessCallback, BrightnessCallback>(Lifestyle.Singleton);
            container.Register<IPowerManagementCallback, PowerManagementCallback>(Lifestyle.Singleton);
            container.Register<IOnboardMemCallback, OnboardMemCallback>(Lifestyle.Singleton);
            container.Register<IHardwareModuleCallback, HardwareModuleCallback>(Lifestyle.Singleton);
            container.Register<IMappingsChangedCallback, MappingsChangedCallback>(Lifestyle.Singleton);
            container.Register<IOTFMCallback, OTFMCallback>(Lifestyle.Singleton);
            container.Register<IPowerSwitchCallback, PowerSwitchCallback>(Lifestyle.Singleton);
            container.Register<IPowerSourceCallback, PowerSourceCallback>(Lifestyle.Singleton);
            container.Register<IAudioInputSourceCallback, AudioInputSourceCallbackHandler>(Lifestyle.Singleton);
            container.Register<IAudioEqualizerCallback, AudioEqualizerCallbackHandler>(Lifestyle.Singleton);
            container.Register<IFanForcedAutoCallback, FanForcedAutoCallback>(Lifestyle.Singleton);
            container.Register<IDisplayChangedCallback, DisplayChangedCallback>(Lifestyle.Singleton);
        }
    }
}
