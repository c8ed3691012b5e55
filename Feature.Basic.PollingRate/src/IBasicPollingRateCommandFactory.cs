using Contract.Internal;

namespace Feature.Basic.PollingRate
{
    /// <summary>
    /// Builds the polling rate feature's commands; a parameter of the wrong type yields null.
    /// </summary>
    public interface IBasicPollingRateCommandFactory
    {
        IConfiguratorCommand GetAllCommand();
        IConfiguratorCommand GetCommand(object parameter);
        IConfiguratorCommand PutCommand(object parameter);
    }
}
