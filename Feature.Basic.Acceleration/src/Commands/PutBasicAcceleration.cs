/*
 * Writes one acceleration setting back to a device. CanExecute accepts a configurator that has
 * this feature and whose device equals the setting's own device, and Execute passes the setting to
 * a resolver and stores the boolean outcome as Result.
 */
using System;
using ILogger = Common.Internal.ITextLogger;
using Contract.Internal;

namespace Feature.Basic.Acceleration.Commands
{
    public class PutBasicAcceleration : IConfiguratorCommand
    {
        private readonly ILogger _logger;
        private IBasicAcceleration _acceleration;
        /// <summary>
        /// Stays false until a resolver accepts the setting, so Result is false both before
        /// execution and after a rejected write.
        /// </summary>
        private bool _result;
        public PutBasicAcceleration(ILogger logger, IBasicAcceleration acceleration)
        {
            _logger = logger;
            _acceleration = acceleration;
        }

        public object Result
        {
            get { return _result; }
        }

        public object Error { get; set; }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            if (_acceleration != null && parameter is BaseConfigurator)
            {
                var configurator = parameter as BaseConfigurator;
                if (configurator.HasFeature(_acceleration) && configurator.Device.Equals(_acceleration.Device))
                    return true;
            }
            return false;
        }

        public void Execute(object parameter)
        {
            if ((_acceleration != null) && (parameter is IBasicAccelerationResolver))
            {
                var resolver = parameter as IBasicAccelerationResolver;
                _result = resolver.SetBasicAcceleration(_acceleration);
                // A false return adds an error message next to the false Result, and the command
                // can still be executed again.
                if (!_result)
                    Error = "SetBasicAcceleration returned false";
            }
            else
                Error = "Execute failed";
        }
    }
}
