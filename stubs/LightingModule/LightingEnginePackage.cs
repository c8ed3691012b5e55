// Stand-in (see ChromaLightingEngine.cs): registers the lighting engine's services the way the
// device-side lighting plug-in would, so the host's container can build the lighting controllers.
using Common.Internal;
using Common.LightingLib;
using Contract.BasicLightingEffectsLib;
using Contract.LightingEffectsLib;
using Contract.LogoLightingEffectLib;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace ChromaEngine
{
    public class LightingEnginePackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // One engine instance answers all three interfaces.
            var engine = Lifestyle.Singleton.CreateRegistration<ChromaLightingEngine>(container);
            container.AddRegistration(typeof(IChromaLightingState), engine);
            container.AddRegistration(typeof(ILivePreview), engine);
            container.AddRegistration(typeof(IMultiRegionSupport), engine);

            container.Register<IDeviceFeatureResolver<LightingEffects>, LightingEffectsDeviceResolver>(Lifestyle.Singleton);
            container.Register<IDeviceFeatureResolver<BasicLightingEffects>, BasicLightingDeviceResolver>(Lifestyle.Singleton);
            container.Register<IDeviceFeatureResolver<LogoLightingEffect>, LogoLightingDeviceResolver>(Lifestyle.Singleton);
        }
    }
}
