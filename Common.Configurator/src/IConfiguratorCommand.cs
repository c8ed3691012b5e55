/*
 * Command contract: CanExecute checks a configurator, Execute runs the command through a feature
 * resolver, and Result and Error report the outcome.
 */
using Common.Internal;
using Contract.Common;

namespace Common.Configurator
{
    public interface IConfiguratorCommand<TFeature, out TResult> where TFeature : IFeature
    {
        TResult Result { get; }

        string Error { get; set; }

        bool CanExecute(BaseConfigurator configurator);

        void Execute(IFeatureResolver<TFeature> resolver);
    }
}
