using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Contract.System.ScreenRefreshRateLib;

namespace Controller.System.ScreenRefreshRateLib.Commands
{
    /// <summary>
    /// Command to get screen refresh rate.
    /// </summary>
    public class GetScreenRefreshRateCommand :
        IConfiguratorCommand<ScreenRefreshRate, ScreenRefreshRate>
    {
        #region Private Members
        private readonly ITextLogger _logger;
        private ScreenRefreshRate _screenRefreshRate;
        #endregion

        #region Constructor
        /// <summary>
        /// GetScreenRefreshRateCommand constructor.
        /// </summary>
        /// <param name="logger">TextLogger instance.</param>
        /// <param name="screenRefreshRate">Screen Refresh Rate to get.</param>
        public GetScreenRefreshRateCommand(ITextLogger logger, ScreenRefreshRate screenRefreshRate)
        {
            _logger = logger;
            _screenRefreshRate = screenRefreshRate;
        }
        #endregion
        #region IConfiguratorCommand

        /// <summary>
        /// Error string in case of exception while execution.
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// Screen refresh rate of the device in case of successful command execution.
        /// </summary>
        public ScreenRefreshRate Result { get; set; }

        /// <summary>
        /// Returns true if supplied configurator is not null, has the feature and its
        /// device product id is the same as the product id of the requested device.
        /// </summary>
        /// <param name="configurator">DeviceConfigurator instance.</param>
        public bool CanExecute(BaseConfigurator configurator)
        {
            // A missing rate request also lands in the else branch, so the message names only the
            // configurator.
            if ((configurator != null) && (_screenRefreshRate != null))
            {
                if (configurator.HasFeature(ScreenRefreshRate._id))
                {
                    // Configurators are matched by product id alone, so any device sharing the
                    // product id can run the command.
                    return configurator.DeviceInstance.Product_ID == _screenRefreshRate.Device.Product_ID;
                }
            }
            else
            {
                Error = "Configurator is null";
            }
            // Reached as well when the feature is absent or the product id differs, without
            // setting Error.
            return false;
        }

        /// <summary>
        /// Calls Get method of specified resolver.
        /// </summary>
        /// <param name="resolver">Resolver to use for execution.</param>
        public void Execute(IFeatureResolver<ScreenRefreshRate> resolver)
        {
            if (resolver != null && _screenRefreshRate != null)
            {
                // The resolver may replace the object held in the field through the ref argument,
                // and that object becomes the Result.
                if ((resolver != null) && resolver.Get(ref _screenRefreshRate))
                {
                    Result = _screenRefreshRate;
                }
                else
                {
                    Result = null;
                    // Error is set on failure only and never cleared, so a repeated Execute keeps
                    // an earlier message.
                    Error = string.Format("Get failed for {0}.", _screenRefreshRate);
                }
            }
            else
            {
                // Also reached when the rate request is null, though the message names only the
                // resolver.
                Error = "Resolver is null";
            }
        }
        #endregion
    }
}
