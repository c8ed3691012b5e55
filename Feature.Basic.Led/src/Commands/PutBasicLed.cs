/*
 * Command that writes an LED feature back to its device. CanExecute needs an LED and a
 * configurator that has this feature and whose Device equals the LED's Device. Execute passes the
 * LED to the resolver's SetBasicLed and exposes the boolean outcome as Result.
 */
namespace Feature.Basic.Led.Commands
{
    using System;

    using ILogger = Common.Internal.ITextLogger;

    using Contract.Internal;

    public class PutBasicLed : IConfiguratorCommand
    {
        private readonly ILogger _logger;
        private IBasicLed _led;
        /// <summary>
        /// Starts false, so Result reads false until an Execute call succeeds.
        /// </summary>
        private bool _result;

        public PutBasicLed(ILogger logger, IBasicLed led)
        {
            _logger = logger;
            _led = led;
        }

        public object Result
        {
            get
            {
                return _result;
            }
        }

        public object Error
        {
            get;
            set;
        }

        public bool CanExecute(object parameter)
        {
            if (_led != null && parameter is BaseConfigurator)
            {
                BaseConfigurator configurator = parameter as BaseConfigurator;
                if (configurator.HasFeature(_led) && configurator.Device.Equals(_led.Device))
                {
                    return true;
                }
            }

            return false;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            if (_led != null && parameter is IBasicLedResolver)
            {
                IBasicLedResolver basicLedResolver = parameter as IBasicLedResolver;
                _result = basicLedResolver.SetBasicLed(_led);

                // A false return leaves Result false and also sets Error, so callers can check
                // either one.
                if (!_result)
                {
                    Error = "SetBasicLed returned false";
                }
            }
            else
            {
                Error = "Execute failed";
            }
        }
    }
}
