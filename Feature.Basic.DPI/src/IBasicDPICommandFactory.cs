using Contract.Internal;

namespace Feature.Basic.DPI
{
    /// <summary>
    /// Builds the DPI feature's commands; a parameter of the wrong type yields null.
    /// </summary>
    public interface IBasicDPICommandFactory
    {
        IConfiguratorCommand GetAllCommand();
        IConfiguratorCommand GetCommand(object parameter);
        IConfiguratorCommand PutCommand(object parameter);
    }
}
