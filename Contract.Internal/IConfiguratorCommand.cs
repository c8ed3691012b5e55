using System.Windows.Input;

namespace Contract.Internal
{
    /// <summary>
    /// A Feature.Basic command: CanExecute takes the configurator, Execute the feature's resolver,
    /// and the outcome is left in Result or Error.
    /// </summary>
    public interface IConfiguratorCommand : ICommand
    {
        object Result { get; }

        object Error { get; set; }
    }
}
