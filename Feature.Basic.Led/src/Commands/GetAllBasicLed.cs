/*
 * Command that collects the LED feature from configurators. CanExecute checks that a configurator
 * has the feature. Execute asks a resolver for the LED and appends it to a list that Result
 * returns. Calling Execute against several resolvers adds one entry for each non-null answer.
 */
namespace Feature.Basic.Led.Commands
{
    using System;
    using System.Collections.Generic;

    using ILogger = Common.Internal.ITextLogger;

    using Contract.Internal;

    public class GetAllBasicLed : IConfiguratorCommand
    {
        private readonly ILogger _logger;
        private List<IBasicLed> _basicLeds;

        public GetAllBasicLed(ILogger logger)
        {
            _logger = logger;
            _basicLeds = new List<IBasicLed>();
        }

        public object Result
        {
            get
            {
                return _basicLeds;
            }
        }

        public object Error
        {
            get;
            set;
        }

        public bool CanExecute(object parameter)
        {
            // A new BasicLed serves only as the feature probe passed to HasFeature.
            if (parameter is BaseConfigurator && (parameter as BaseConfigurator).HasFeature(new BasicLed()))
            {
                return true;
            }

            return false;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            if (parameter is IBasicLedResolver)
            {
                IBasicLed basicLeds = (parameter as IBasicLedResolver).GetBasicLed();
                // Null answers are skipped, so Result may be an empty list but never contains
                // null.
                if(basicLeds != null)
                {
                    _basicLeds.Add(basicLeds);
                }
            }
            else
            {
                Error = "Execute failed";
            }
        }
    }
}
