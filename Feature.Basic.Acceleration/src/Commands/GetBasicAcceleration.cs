/*
 * Reads the acceleration setting of one device. CanExecute accepts a configurator that has the
 * feature and whose device equals the one given at construction, and Execute pulls the setting
 * from a resolver and keeps it as Result.
 */
using System;
using ILogger = Common.Internal.ITextLogger;
using Contract.Common;
using Contract.Internal;

namespace Feature.Basic.Acceleration.Commands
{
    public class GetBasicAcceleration: IConfiguratorCommand
    {
        private readonly ILogger _logger;
        private IDevice _device;
        private IBasicAcceleration _acceleration;
        public GetBasicAcceleration(ILogger logger, IDevice device)
        {
            _logger = logger;
            _device = device;
        }

        public object Result
        {
            get { return _acceleration; }
        }

        public object Error { get; set; }

        public bool CanExecute(object parameter)
        {
            // After a setting has been stored, the command refuses to run again, so it succeeds at
            // most once.
            if (_acceleration == null &&
                parameter is BaseConfigurator)
            {
                var configurator = parameter as BaseConfigurator;
                if (configurator.HasFeature(new BasicAcceleration()) && configurator.Device.Equals(_device))
                    return true;
            }
            return false;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            var resolver = parameter as IBasicAccelerationResolver;
            // A second Execute after success goes to the else branch and sets Error while Result
            // still holds the first setting. A null from the resolver leaves Result null and sets
            // no error.
            if ((_acceleration == null) && (parameter is IBasicAccelerationResolver))
            {
                var acceleration = resolver.GetBasicAcceleration();
                if (acceleration != null)
                    _acceleration = acceleration;
            }
            else
                Error = "Execute failed";
        }
    }
}
