/*
 * Registers SpeakerChannelsCommandFactory with SimpleInjector as the implementation of the
 * ICommandFactory interface that the controller's constructor asks for.
 */
using Common.Configurator;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Controller.SpeakerChannelsLib
{
    public class SpeakerChannelsControllerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<ICommandFactory<SpeakerChannelsCommandFactory>,
                                SpeakerChannelsCommandFactory>();
        }
    }
}
