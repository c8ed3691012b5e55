/*
 * Gathers Basic features from any number of resolvers into one list: a caller checks CanExecute
 * against a configurator, calls Execute with a resolver once or more, and then reads Result for
 * the accumulated list.
 */
using ILogger = Common.Internal.ITextLogger;
using Contract.Internal;
using System.Collections.Generic;

namespace Feature.Basic.Commands
{
    public class GetAllBasic : IConfiguratorCommand
    {
        #region Fields

        private readonly ILogger _logger;
        private List<IBasic> _basics = null;

        #endregion

        #region Constructor

        public GetAllBasic(ILogger logger)
        {
            _logger = logger;

            _basics = new List<IBasic>();
        }

        #endregion

        #region IConfiguratorCommand Methods

        public object Result
        {
            get { return _basics; }
        }

        public object Error { get; set; }

        #endregion

        #region Interface Methods

        public bool CanExecute(object parameter)
        {
            if (parameter is BaseConfigurator)
            {
                // A new Basic is built here only as the argument to HasFeature.
                if ((parameter as BaseConfigurator).HasFeature(new Basic()))
                {
                    return true;
                }
            }

            return false;
        }

        public event System.EventHandler CanExecuteChanged;
        
        /// <summary>
        /// Each successful call appends, so the list grows across calls; a resolver returning null
        /// adds nothing and sets no Error, while a non-resolver parameter sets Error but keeps
        /// earlier entries.
        /// </summary>
        public void Execute(object parameter)
        {
            if (parameter is IBasicResolver)
            {
                IBasic basic = (parameter as IBasicResolver).GetBasic();
                
                if (basic != null)
                {
                    _basics.Add(basic);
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
