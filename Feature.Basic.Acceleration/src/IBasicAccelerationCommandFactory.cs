using Contract.Internal;

namespace Feature.Basic.Acceleration
{
    /// <summary>
    /// Builds the acceleration feature's commands; a parameter of the wrong type yields null.
    /// </summary>
    public interface IBasicAccelerationCommandFactory
    {
        IConfiguratorCommand GetAllCommand();
        IConfiguratorCommand GetCommand(object parameter);
        IConfiguratorCommand PutCommand(object parameter);
    }
}
