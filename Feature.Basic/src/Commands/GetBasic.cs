/*
 * Reads the Basic feature of one device, once. CanExecute accepts a configurator only while
 * nothing has been read, the configurator has the feature, and its device equals the one given at
 * construction. Execute then fetches the feature from a resolver, and Result returns it, or null
 * until then.
 */
using ILogger = Common.Internal.ITextLogger;
using Contract.Common;
using Contract.Internal;

namespace Feature.Basic.Commands
{
    public class GetBasic : IConfiguratorCommand
    {
        #region Fields

        private readonly ILogger _logger;
        private IDevice _device;
        private IBasic _basic = null;

        #endregion

        #region Constructor

        public GetBasic(ILogger logger, IDevice device)
        {
            _logger = logger;
            _device = device;
        }

        #endregion

        #region IConfiguratorCommand Methods

        public object Result
        {
            get { return _basic; }
        }

        public object Error { get; set; }

        #endregion

        #region Interface Methods

        public bool CanExecute(object parameter)
        {
            if (null == _basic)
            {
                if (parameter is BaseConfigurator)
                {
                    BaseConfigurator config = parameter as BaseConfigurator;

                    if (config.HasFeature(new Basic()) && config.Device.Equals(_device))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public event System.EventHandler CanExecuteChanged;
        
        /// <summary>
        /// A call after a successful read sets Error instead of replacing the stored feature; a
        /// null from the resolver leaves _basic null and Error unset, so the command can still run
        /// again.
        /// </summary>
        public void Execute(object parameter)
        {
            if ((null == _basic) && (parameter is IBasicResolver))
            {
                IBasic basic = (parameter as IBasicResolver).GetBasic();
                
                if (basic != null)
                {
                    _basic = basic;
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
