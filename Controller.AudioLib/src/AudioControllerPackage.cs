using Common.Configurator;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Controller.AudioLib
{
    /// <summary>
    /// Registers the command factory into the SimpleInjector container
    /// </summary>
    public class AudioControllerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // Lets the container resolve AudioController's ICommandFactory<AudioCommandFactory> argument.
            container.Register<ICommandFactory<AudioCommandFactory>, AudioCommandFactory>();
        }
    }
}
