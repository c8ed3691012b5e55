/*
 * Registers the speaker sound normalization command factory with the SimpleInjector container, so
 * the controller's ICommandFactory<SpeakerSoundNormalizationCommandFactory> constructor parameter
 * can be resolved.
 */
using Common.Configurator;

using SimpleInjector;
using SimpleInjector.Packaging;

namespace Controller.SpeakerSoundNormalizationLib
{
    public class SpeakerSoundNormalizationControllerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<ICommandFactory<SpeakerSoundNormalizationCommandFactory>, SpeakerSoundNormalizationCommandFactory>();
        }
    }
}
