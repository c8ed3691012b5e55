using Contract.Internal;

namespace Feature.Basic
{
    /// <summary>
    /// Builds the basic feature's commands; a parameter of the wrong type yields null.
    /// </summary>
    public interface IBasicCommandFactory
    {
        IConfiguratorCommand GetAllCommand();
        IConfiguratorCommand GetCommand(object parameter);
        IConfiguratorCommand PutCommand(object parameter);
    }
}
