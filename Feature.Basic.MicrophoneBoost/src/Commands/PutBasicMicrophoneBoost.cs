/*
 * Command that writes a given microphone boost through a resolver and reports the outcome as a
 * boolean Result. CanExecute requires a configurator that has this boost as a feature and whose
 * device equals the boost's device. Execute passes the boost to SetBasicMicrophoneBoost. A false
 * return, a null boost or a wrong parameter sets Error.
 */
using ILogger = Common.Internal.ITextLogger;
using Contract.Common;
using Contract.Internal;

namespace Feature.Basic.MicrophoneBoost.Commands
{
    public class PutBasicMicrophoneBoost : IConfiguratorCommand
    {
        private readonly ILogger _logger;
        private IBasicMicrophoneBoost _boost;
        /// <summary>
        /// Stays false until the resolver returns true, so Result reads false before any run.
        /// </summary>
        private bool _result;

        public PutBasicMicrophoneBoost(ILogger logger, IBasicMicrophoneBoost boost)
        {
            _logger = logger;
            _boost = boost;
        }

        public object Result
        {
            get { return _result; }
        }

        public object Error { get; set; }

        public bool CanExecute(object parameter)
        {
            if (_boost != null && parameter is BaseConfigurator)
            {
                BaseConfigurator conf = parameter as BaseConfigurator;

                if (conf.HasFeature(_boost)
                    &&
                    conf.Device.Equals(_boost.Device))
                    return true;
            }

            return false;
        }

        public event System.EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            if (_boost != null && (parameter is IBasicMicrophoneBoostResolver))
            {
                IBasicMicrophoneBoostResolver boostResolver = parameter as IBasicMicrophoneBoostResolver;

                // Every call writes again, and nothing here stops repeated execution.
                _result = boostResolver.SetBasicMicrophoneBoost(_boost);

                if (!_result)
                    Error = "SetBasicMicrophoneBoost returned false";
            }
            else
                Error = "Execute failed";
        }
    }
}
