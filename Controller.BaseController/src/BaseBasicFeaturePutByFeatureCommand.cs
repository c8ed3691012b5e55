/*
 * Applies a feature through a resolver once a configurator confirms it has the feature and a
 * matching device. The feature given at construction drives both CanExecute and Execute, and
 * Execute runs without re-checking. Result stays at its default until a resolver is supplied.
 */
using System;
using System.Linq;
using Common.Configurator;
using Common.Internal;
using Contract.Common;

namespace Controller.BaseController
{
    public abstract class BaseBasicFeaturePutByFeatureCommand<TFeature, TResult> : IConfiguratorCommand<TFeature, TResult>
        where TFeature : IFeature, new()
        where TResult : struct
    {
        protected readonly ITextLogger _logger;
        protected TResult _result;
        protected readonly TFeature _feature;

        protected BaseBasicFeaturePutByFeatureCommand(ITextLogger logger, TFeature feature)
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
                // A null feature, a feature the configurator does not hold, or a Device not in
                // configurator.Devices returns false with no Error message; only a null
                // configurator sets Error.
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
                // The cast through object unboxes the bool, so any TResult other than bool throws
                // here; when Set returns false, Result is false and Error names the feature.
                _result = (TResult) (object) ret;
            }
            else
                Error = "Resolver is null";
        }
    }
}
