/*
 * Collects polling-rate values into a list as the command runs against successive resolvers.
 * CanExecute accepts a BaseConfigurator that reports the feature, while Execute expects a resolver
 * object. Each non-null value the resolver returns is appended, so Result grows across calls and
 * keeps earlier entries. Any other argument sets Error and leaves the list unchanged.
 */
using System;
using System.Windows.Input;
using System.Collections.Generic;
using Contract.Internal;
using Contract.Common;
using ILogger = Common.Internal.ITextLogger;

namespace Feature.Basic.PollingRate.Commands
{
    public class GetAllBasicPollingRate : IConfiguratorCommand, ICommand
    {
        private readonly ILogger _logger;

        private List<IBasicPollingRate> _basicPollingRates = null;

        public GetAllBasicPollingRate(ILogger logger)
        { 
            _logger = logger; 
            _basicPollingRates = new List<IBasicPollingRate>();
        }

        public object Result { get { return _basicPollingRates; } }

        public object Error { get; set; }
        

        #region ICommand
        public bool CanExecute(object parameter)
        {
            // A fresh BasicPollingRate serves only as the feature to look up.
            if (parameter is BaseConfigurator && (parameter as BaseConfigurator).HasFeature(new BasicPollingRate()))
            {
                return true;
            }

            return false;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            if (parameter is IBasicPollingRateResolver)
            {
                IBasicPollingRate pr = (parameter as IBasicPollingRateResolver).GetBasicPollingRate();

                if (pr != null)
                {
                    _basicPollingRates.Add(pr);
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
