/*
 * Fetches DPI settings once for a single device. CanExecute is true only for a configurator that
 * has the feature and whose device equals the stored one. Execute stores the first non-null
 * setting a resolver returns, and Result exposes it.
 */
using System;
using System.Windows.Input;

using ILogger = Common.Internal.ITextLogger;
using Contract.Common;
using Contract.Internal;

namespace Feature.Basic.DPI.Commands
{
    public class GetBasicDPI : IConfiguratorCommand
    {
        private readonly ILogger _logger;
        private readonly IDevice _device;
        private IBasicDPI _dpi;

        public GetBasicDPI(ILogger logger, IDevice device)
        {
            _logger = logger;
            _device = device;
        }

        #region IConfiguratorCommand

        public object Result { get { return _dpi; } }
        public object Error { get; set; }

        #endregion

        #region ICommand

        public bool CanExecute(object parameter)
        {
            // Once a setting is stored, CanExecute turns false, so the command succeeds at most
            // once.
            if (_dpi == null && parameter is BaseConfigurator)
            {
                var configurator = parameter as BaseConfigurator;

                if (configurator.HasFeature(new BasicDPI()) && configurator.Device.Equals(_device))
                    return true;
            }

            return false;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            // After a setting is stored, a further Execute takes the else branch and sets Error
            // while Result still holds the earlier setting.
            if (_dpi == null && parameter is IBasicDPIResolver)
            {
                var basicDPI = (parameter as IBasicDPIResolver).GetBasicDPI();
                // A null result leaves both Result and Error null, so Error alone does not show
                // that nothing was read.
                if (basicDPI != null)
                {
                    _dpi = basicDPI;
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
