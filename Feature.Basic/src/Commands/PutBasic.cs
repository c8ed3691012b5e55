/*
 * Writes one Basic feature back through a resolver. CanExecute requires a non-null feature and a
 * configurator that has it and whose device equals the feature's own device. Execute hands the
 * feature to SetBasic, and Result reports the boolean outcome, which stays false until a call
 * succeeds.
 */
using ILogger = Common.Internal.ITextLogger;
using Contract.Common;
using Contract.Internal;

namespace Feature.Basic.Commands
{
    public class PutBasic : IConfiguratorCommand
    {
        #region Fields

        private readonly ILogger _logger;
        private IBasic _basic;
        /// <summary>
        /// Result returns this as a boxed bool, so callers must cast it back.
        /// </summary>
        private bool _result = false;

        #endregion

        #region Constructor

        public PutBasic(ILogger logger, IBasic basic)
        {
            _logger = logger;
            _basic = basic;
        }

        #endregion

        #region IConfiguratorCommand Methods

        public object Result
        {
            get { return _result; }
        }

        public object Error { get; set; }

        #endregion

        #region Interface Functions

        public bool CanExecute(object parameter)
        {
            if (null != _basic)
            {
                if (parameter is BaseConfigurator)
                {
                    BaseConfigurator config = parameter as BaseConfigurator;

                    if (config.HasFeature(_basic) && config.Device.Equals(_basic.Device))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public event System.EventHandler CanExecuteChanged;
        
        public void Execute(object parameter)
        {
            if ((null != _basic) && (parameter is IBasicResolver))
            {
                IBasicResolver resolver = parameter as IBasicResolver;

                // Nothing blocks repeated execution, and each call overwrites _result with the
                // latest SetBasic outcome.
                _result = resolver.SetBasic(_basic);

                if (!_result)
                {
                    Error = "SetBasic returned false";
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
