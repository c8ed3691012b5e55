using Contract.Internal;

namespace Feature.Basic.SpeakerVolume
{
    /// <summary>
    /// Builds the speaker volume feature's commands; a parameter of the wrong type yields null.
    /// </summary>
    public interface IBasicSpeakerVolumeCommandFactory
    {
        IConfiguratorCommand GetAllCommand();
        IConfiguratorCommand GetCommand(object parameter);
        IConfiguratorCommand PutCommand(object parameter);
    }
}
