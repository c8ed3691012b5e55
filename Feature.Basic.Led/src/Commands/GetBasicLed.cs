/*
 * Command that fetches the LED feature for one device. CanExecute accepts a configurator only
 * while nothing has been fetched yet, the configurator has the feature, and its Device equals the
 * device given at construction. Execute then asks a resolver for the LED and keeps it as Result.
 */
namespace Feature.Basic.Led.Commands
{
    using System;

    using ILogger = Common.Internal.ITextLogger;

    using Contract.Common;
    using Contract.Internal;

    public class GetBasicLed : IConfiguratorCommand
    {
        private readonly ILogger _logger;
        private IDevice _device;
        private IBasicLed _led;

        public GetBasicLed(ILogger logger, IDevice device)
        {
            _logger = logger;
            _device = device;
        }

        public object Result
        {
            get
            {
                return _led;
            }
        }

        public object Error
        {
            get;
            set;
        }

        public bool CanExecute(object parameter)
        {
            // Once _led is set, CanExecute returns false from then on, so the command fetches at
            // most one LED.
            if(_led == null && parameter is BaseConfigurator)
            {
                BaseConfigurator configurator = parameter as BaseConfigurator;
                if (configurator.HasFeature(new BasicLed()) && configurator.Device.Equals(_device))
                {
                    return true;
                }
            }

            return false;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            if(_led == null && parameter is IBasicLedResolver)
            {
                IBasicLed basicLed = (parameter as IBasicLedResolver).GetBasicLed();
                
                // A null answer leaves _led null, so Result stays null, Error stays unset, and
                // CanExecute can still return true.
                if(basicLed != null)
                {
                    _led = basicLed;
                }
            }
            else
            {
                Error = "Execute failed";
            }            
        }
    }
}
