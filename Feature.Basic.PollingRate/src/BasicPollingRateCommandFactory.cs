/*
 * Builds the three polling-rate commands and hands each one the shared logger. GetCommand and
 * PutCommand test the runtime type of their untyped argument and return null when it does not
 * match, so callers must check for null before using the command.
 */
using Feature.Basic.PollingRate.Commands;
using Contract.Internal;
using ILogger = Common.Internal.ITextLogger;
using Contract.Common;

namespace Feature.Basic.PollingRate
{
    public class BasicPollingRateCommandFactory : IBasicPollingRateCommandFactory
    {
        private readonly ILogger _logger;

        public BasicPollingRateCommandFactory(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Takes no argument, because the returned command gathers values across repeated Execute
        /// calls.
        /// </summary>
        public IConfiguratorCommand GetAllCommand()
        {
            return new GetAllBasicPollingRate(_logger);
        }

        public IConfiguratorCommand GetCommand(object parameter)
        {
            if (parameter is IDevice)
            {
                return new GetBasicPollingRate(_logger, parameter as IDevice);
            }

            return null;
        }

        public IConfiguratorCommand PutCommand(object parameter)
        {
            if (parameter is IBasicPollingRate)
            {
                return new PutBasicPollingRate(_logger, parameter as IBasicPollingRate);
            }

            return null;
        }
    }
}
