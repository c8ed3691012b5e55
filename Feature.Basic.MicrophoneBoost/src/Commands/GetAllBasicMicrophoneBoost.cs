/*
 * Command that collects the microphone boost reported by a resolver into a list exposed as Result.
 * CanExecute checks a BaseConfigurator for the feature, while Execute expects the resolver
 * instead. Each Execute call appends again, so the list can hold several entries.
 */
using System.Collections.Generic;
using ILogger = Common.Internal.ITextLogger;
using Contract.Internal;

namespace Feature.Basic.MicrophoneBoost.Commands
{
    public class GetAllBasicMicrophoneBoost : IConfiguratorCommand
    {
        private readonly ILogger _logger;
        private List<IBasicMicrophoneBoost> _basicMicBoost;

        public GetAllBasicMicrophoneBoost(ILogger logger)
        {
            _logger = logger;
            _basicMicBoost = new List<IBasicMicrophoneBoost>();
        }

        public object Result
        {
            get { return _basicMicBoost; }
        }

        public object Error { get; set; }

        public bool CanExecute(object parameter)
        {
            // A new default instance serves as the feature to test for.
            if (parameter is BaseConfigurator &&
                (parameter as BaseConfigurator).HasFeature(new BasicMicrophoneBoost()))
                return true;

            return false;
        }

        public event System.EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            // A null from the resolver is skipped and Error stays unset. Any parameter other than
            // a resolver leaves the list unchanged and only sets Error.
            if (parameter is IBasicMicrophoneBoostResolver)
            {
                var IBasicMicrophoneBoostList = (parameter as IBasicMicrophoneBoostResolver).GetBasicMicrophoneBoost();

                if (IBasicMicrophoneBoostList != null)
                    _basicMicBoost.Add(IBasicMicrophoneBoostList);
            }
            else
                Error = "Execute failed";
        }
    }
}
