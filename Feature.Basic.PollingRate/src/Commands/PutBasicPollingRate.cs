/*
 * Writes one polling-rate value through a resolver and records whether it succeeded. CanExecute
 * needs a value, a configurator that has that feature, and a configurator device equal to the
 * value's own Device. Execute passes the value to SetBasicPollingRate and exposes the returned
 * boolean as Result, which stays false until then. A false return or a non-resolver argument sets
 * Error.
 */
using System;
using System.Windows.Input;
using Contract.Internal;
using Contract.Common;
using ILogger = Common.Internal.ITextLogger;

namespace Feature.Basic.PollingRate.Commands
{
    public class PutBasicPollingRate : IConfiguratorCommand, ICommand
    {
        private readonly ILogger _logger;

        private IBasicPollingRate _pr = null;

        private bool _result = false;

        public PutBasicPollingRate(ILogger logger, IBasicPollingRate pr)
        {
            _logger = logger;
            _pr = pr;
        }

        public object Result { get { return _result; } }

        public object Error { get; set; }


        #region ICommand
        public bool CanExecute(object parameter)
        {
            if (_pr != null && parameter is BaseConfigurator)
            {
                BaseConfigurator bc = parameter as BaseConfigurator;
                // The stored value itself, not a fresh instance, is what HasFeature tests for.
                if (bc.HasFeature(_pr) && bc.Device.Equals(_pr.Device))
                {
                    return true;
                }
            }

            return false;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            if (_pr != null && parameter is IBasicPollingRateResolver)
            {
                IBasicPollingRateResolver pr = parameter as IBasicPollingRateResolver;
                _result = pr.SetBasicPollingRate(_pr);

                if (!_result)
                {
                    Error = "SetBasicPollingRate returned false";
                }
            }
            else
            {
                Error = "Execute failed";
            }
        }
        #endregion
    }
}
