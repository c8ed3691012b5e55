/*
 * Collects DPI settings from resolvers into a list. CanExecute accepts a configurator that reports
 * the DPI feature. Each Execute with a resolver appends that resolver's non-null result, so one
 * instance can gather settings across several calls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

using ILogger = Common.Internal.ITextLogger;
using Contract.Internal;

namespace Feature.Basic.DPI.Commands
{
    public class GetAllBasicDPI : IConfiguratorCommand
    {
        private readonly ILogger _logger;
        private List<IBasicDPI> _basicDPIs;

        public GetAllBasicDPI(ILogger logger)
        {
            _logger = logger;
            _basicDPIs = new List<IBasicDPI>();
        }

        #region IConfiguratorCommand

        /// <summary>
        /// Returns the live list, so results added by later Executes show up through a reference
        /// read earlier.
        /// </summary>
        public object Result { get { return _basicDPIs; } }
        public object Error { get; set; }

        #endregion

        #region ICommand

        public bool CanExecute(object parameter)
        {
            // A new BasicDPI is passed as the feature to look for.
            if (parameter is BaseConfigurator && (parameter as BaseConfigurator).HasFeature(new BasicDPI()))
                return true;

            return false;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            // A resolver that returns null leaves both the list and Error unchanged; only a
            // parameter that is not a resolver sets Error.
            if (parameter is IBasicDPIResolver)
            {
                var basicDPI = (parameter as IBasicDPIResolver).GetBasicDPI();
                if (basicDPI != null)
                {
                    _basicDPIs.Add(basicDPI);
                    return;
                }
            }
            else
            {
                this.Error = "Execute failed";
            }
        }

        #endregion
    }
}
