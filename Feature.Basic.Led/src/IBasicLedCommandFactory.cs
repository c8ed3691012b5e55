namespace Feature.Basic.Led
{
    using Contract.Internal;

    /// <summary>
    /// Builds the LED feature's commands; a parameter of the wrong type yields null.
    /// </summary>
    public interface IBasicLedCommandFactory
    {
        IConfiguratorCommand GetAllCommand();
        IConfiguratorCommand GetCommand(object parameter);
        IConfiguratorCommand PutCommand(object parameter);
    }
}
