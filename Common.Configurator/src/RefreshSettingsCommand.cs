/*
 * Command that requests FeatureMode with mode value 2 for one device from a feature resolver.
 * CanExecute returns true only for a configurator that has the FeatureMode feature and owns an
 * equal device. Execute keeps the outcome of Set in Result. Failures go into Error and are logged.
 */
using System;
using Common.Internal;
using Contract.Common;
using Contract.Feature.Mode;

namespace Common.Configurator
{
    public class RefreshSettingsCommand : IConfiguratorCommand<FeatureMode, bool>
    {
        bool _result;
        readonly ITextLogger _logger;
        readonly FeatureMode _fm;

        public RefreshSettingsCommand(ITextLogger logger, Device device)
        {
            _result = false;
            _logger = logger;
            _fm = new FeatureMode {Device = device, Mode = 2u};
            Error = string.Empty;
        }

        public string Error { get; set; }

        public bool Result
        {
            get { return _result; }
        }

        /// <summary>
        /// No Error is set when a present configurator simply does not match, so that false result
        /// is logged only if Error already holds text.
        /// </summary>
        public bool CanExecute(BaseConfigurator configurator)
        {
            if (configurator != null)
            {
                if (_fm != null && configurator.HasFeature(FeatureMode._id))
                    foreach (var device in configurator.Devices)
                        if (device.Equals(_fm.Device))
                            return true;
            }
            else
            {
                Error = "Configurator is null";
            }

            if (!string.IsNullOrEmpty(Error))
                _logger.Error(Error);

            return false;
        }

        public void Execute(IFeatureResolver<FeatureMode> resolver)
        {
            if (resolver != null && _fm != null)
            {
                var result = resolver.Set(_fm);

                // The message includes the string form of _fm. A null resolver skips Set entirely
                // and leaves Result as it was.
                if (!result)
                    Error = string.Format("Set failed for {0}.", _fm);

                _result = result;
            }
            else
            {
                Error = "Resolver or Profile is null";
            }

            if (!string.IsNullOrEmpty(Error))
                _logger.Error(Error);
        }
    }
}
