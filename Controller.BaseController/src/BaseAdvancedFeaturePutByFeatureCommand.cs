/*
 * Writes one feature through a resolver after checking that a configurator holds that feature and
 * owns its device. CanExecute and Execute share the feature fixed at construction. Execute does
 * not repeat the CanExecute checks, and the outcome lands in Result and Error.
 */
using System;
using System.Linq;
using Common.Configurator;
using Common.Internal;
using Contract.Common;

namespace Controller.BaseController
{
    public abstract class BaseAdvancedFeaturePutByFeatureCommand<TFeature, TResult> : IConfiguratorCommand<TFeature, TResult>
        where TFeature : IFeature, new()
        where TResult : struct
    {
        protected readonly ITextLogger _logger;
        protected TResult _result;
        protected readonly TFeature _feature;

        protected BaseAdvancedFeaturePutByFeatureCommand(ITextLogger logger, TFeature feature)
        {
            _logger = logger;
            _feature = feature;
            Error = string.Empty;
        }

        public string Error { get; set; }

        public TResult Result
        {
            get { return _result; }
        }

        public bool CanExecute(BaseConfigurator configurator)
        {
            if (configurator != null)
            {
                // Passing needs a non-null feature that the configurator reports as held and whose
                // Device equals one of its Devices; these false paths leave Error unchanged.
                if (_feature != null && configurator.HasFeature(_feature))
                {
                    if (configurator.Devices.Any(d => d.Equals(_feature.Device)))
                    {
                        return true;
                    }
                }
            }
            else
                Error = "Configurator is null";
            return false;
        }

        public void Execute(IFeatureResolver<TFeature> resolver)
        {
            if (resolver != null)
            {
                var ret = resolver.Set(_feature);
                if (!ret)
                {
                    Error = string.Format("Set failed for {0}.", _feature);
                }                
                // The bool from Set is boxed and then unboxed into TResult, which works only when
                // TResult is bool; a failed Set still writes false here next to the Error text.
                _result = (TResult) (object) ret;
            }
            else
                Error = "Resolver is null";
        }
    }
}
