/*
 * Builds the three Basic commands and hands each the factory's logger; the get and put builders
 * check the parameter's type and return null when it does not match, so callers must check for
 * null.
 */
using ILogger = Common.Internal.ITextLogger;
using Contract.Common;
using Contract.Internal;
using Feature.Basic.Commands;

namespace Feature.Basic
{
    public class BasicCommandFactory : IBasicCommandFactory
    {
        #region Interface Methods

        private readonly ILogger _logger;

        public IConfiguratorCommand GetAllCommand()
        {
            return new GetAllBasic(_logger);
        }

        public IConfiguratorCommand GetCommand(object parameter)
        {
            if (parameter is IDevice)
            {
                return new GetBasic(_logger, parameter as IDevice);
            }

            return null;
        }

        /// <summary>
        /// Takes a whole IBasic rather than a device, because PutBasic reads the target device from
        /// the feature itself.
        /// </summary>
        public IConfiguratorCommand PutCommand(object parameter)
        {
            if (parameter is IBasic)
            {
                return new PutBasic(_logger, parameter as IBasic);
            }

            return null;
        }

        #endregion
    }
}
