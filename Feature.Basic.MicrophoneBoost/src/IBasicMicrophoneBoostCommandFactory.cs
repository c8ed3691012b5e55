using Contract.Internal;

namespace Feature.Basic.MicrophoneBoost
{
    /// <summary>
    /// Builds the microphone boost feature's commands; a parameter of the wrong type yields null.
    /// </summary>
    public interface IBasicMicrophoneBoostCommandFactory
    {
        IConfiguratorCommand GetAllCommand();
        IConfiguratorCommand GetCommand(object parameter);
        IConfiguratorCommand PutCommand(object parameter);
    }
}
