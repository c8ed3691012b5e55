/*
 * Writes one DPI setting to a device through a resolver and records whether the write succeeded.
 * CanExecute matches a configurator that has the feature and whose device equals the setting's own
 * device. Execute passes the setting to SetBasicDPI and exposes the returned boolean as Result.
 */
using System;
using System.Windows.Input;

using ILogger = Common.Internal.ITextLogger;
using Contract.Internal;
using Contract.Common;

namespace Feature.Basic.DPI.Commands
{
    public class PutBasicDPI : IConfiguratorCommand
    {
        private readonly ILogger _logger;
        private IBasicDPI _dpi;
        private bool _result;

        public PutBasicDPI(ILogger logger, IBasicDPI dpi)
        {
            _logger = logger;
            _dpi = dpi;
        }

        #region IConfiguratorCommand

        /// <summary>
        /// Returns a boxed bool that stays false until an Execute gets true from the resolver.
        /// </summary>
        public object Result { get { return _result; } }
        public object Error { get; set; }

        #endregion

        #region ICommand

        public bool CanExecute(object parameter)
        {
            if (_dpi != null && parameter is BaseConfigurator)
            {
                var configurator = parameter as BaseConfigurator;

                // Unlike the get commands, this passes the setting itself to HasFeature rather
                // than a new BasicDPI.
                if (configurator.HasFeature(_dpi) && configurator.Device.Equals(_dpi.Device))
                    return true;
            }

            return false;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            // There is no run-once guard, so each Execute repeats the write and overwrites the
            // earlier result.
            if (_dpi != null && parameter is IBasicDPIResolver)
            {
                var resolver = parameter as IBasicDPIResolver;
                _result = resolver.SetBasicDPI(_dpi);

                // A true return leaves Error as it was, so an Error set by an earlier failed run
                // remains.
                if (!_result)
                {
                    this.Error = "SetBasicDPI returned false";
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
