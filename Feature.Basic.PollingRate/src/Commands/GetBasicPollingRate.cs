/*
 * Fetches one polling-rate value for the device given at construction. CanExecute is true only
 * while nothing has been fetched and the configurator's device equals that device. Execute stores
 * the first non-null value a resolver returns, and any later call goes to the error branch. A null
 * from the resolver leaves Result null without setting Error.
 */
using System;
using System.Windows.Input;
using Contract.Internal;
using Contract.Common;
using ILogger = Common.Internal.ITextLogger;

namespace Feature.Basic.PollingRate.Commands
{
    public class GetBasicPollingRate : IConfiguratorCommand, ICommand
	{
		private readonly ILogger _logger;

        private IDevice _device = null;

        private IBasicPollingRate _pr = null;

        public GetBasicPollingRate(ILogger logger, IDevice device)
		{
			_logger = logger;
            _device = device;
		}

        public object Result { get { return _pr; } }

        public object Error { get; set; }


        #region ICommand
        public bool CanExecute(object parameter)
        {
            if (_pr == null && parameter is BaseConfigurator)
            {
                BaseConfigurator bc = parameter as BaseConfigurator;
                if (bc.HasFeature(new BasicPollingRate()) && bc.Device.Equals(_device))
                {
                    return true;
                }
            }

            return false;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
		{
			// The device is not compared here, so matching relies on CanExecute.
			if (_pr == null && parameter is IBasicPollingRateResolver)
			{
				IBasicPollingRate pr = (parameter as IBasicPollingRateResolver).GetBasicPollingRate();

                if (pr != null)
                {
                    _pr = pr;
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
