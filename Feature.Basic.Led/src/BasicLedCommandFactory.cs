/*
 * Builds the LED feature's configurator commands and hands each one the shared logger. The type of
 * the object passed in decides which command, if any, is created.
 */
namespace Feature.Basic.Led
{
    using ILogger = Common.Internal.ITextLogger;

    using Contract.Internal;

    using global::Feature.Basic.Led.Commands;

    public class BasicLedCommandFactory : IBasicLedCommandFactory
    {
        private readonly ILogger _logger;

        public BasicLedCommandFactory(ILogger logger)
        {
            _logger = logger;
        }

        public IConfiguratorCommand GetAllCommand()
        {
            return new GetAllBasicLed(_logger);
        }

        public IConfiguratorCommand GetCommand(object parameter)
        {
            // Any parameter that is not an IDevice, including null, gets null instead of a
            // command, so callers must check the result.
            if(parameter is Contract.Common.IDevice)
            {
                return new GetBasicLed(_logger, parameter as Contract.Common.IDevice);
            }

            return null;
        }

        public IConfiguratorCommand PutCommand(object parameter)
        {
            if (parameter is IBasicLed)
            {
                return new PutBasicLed(_logger, parameter as IBasicLed);
            }

            return null;
        }
    }
}
