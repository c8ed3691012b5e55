/*
 * Command that reads the microphone boost for one device from a resolver and holds it as Result.
 * It runs at most once. After a boost is stored, CanExecute returns false and a further Execute
 * only sets Error.
 */
using ILogger = Common.Internal.ITextLogger;
using Contract.Common;
using Contract.Internal;

namespace Feature.Basic.MicrophoneBoost.Commands
{
    public class GetBasicMicrophoneBoost : IConfiguratorCommand
    {
        private readonly ILogger _logger;
        private IDevice _device;
        private IBasicMicrophoneBoost _boost;

        public GetBasicMicrophoneBoost(ILogger logger, IDevice device)
        {
            _logger = logger;
            _device = device;
        }

        public object Result
        {
            get { return _boost; }
        }

        public object Error { get; set; }

        public bool CanExecute(object parameter)
        {
            if (_boost == null && parameter is BaseConfigurator)
            {
                BaseConfigurator conf = parameter as BaseConfigurator;

                // Passes only when the configurator's device equals the device fixed at
                // construction.
                if (conf.HasFeature(new BasicMicrophoneBoost())
                    &&
                    conf.Device.Equals(_device))
                    return true;
            }

            return false;
        }

        public event System.EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            // A null from the resolver leaves _boost null and Error unset, so the command can be
            // run again. A wrong parameter, or a boost already stored, sets Error instead.
            if (_boost == null && parameter is IBasicMicrophoneBoostResolver)
            {
                IBasicMicrophoneBoost device = (parameter as IBasicMicrophoneBoostResolver).GetBasicMicrophoneBoost();

                if (device != null)
                    _boost = device;
            }
            else
                Error = "Execute failed";
        }
    }
}
