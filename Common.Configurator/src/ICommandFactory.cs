/*
 * Declares a factory for configurator commands, one method per verb. GetAllCommand takes no
 * argument, while the Get, Put, Post and Delete methods take a parameter of any type. Each returns
 * a command whose feature and result types the caller chooses through type arguments.
 */
using Contract.Common;

namespace Common.Configurator
{
    public interface ICommandFactory<TCommandFactory> where TCommandFactory : class
    {
        IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>()
            where TFeature : IFeature;

        IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature;

        IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature;

        IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature;

        IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature;
    }
}
