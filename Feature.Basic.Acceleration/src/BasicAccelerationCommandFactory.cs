/*
 * Builds the acceleration commands and hands each one the shared logger. The get and put builders
 * check the runtime type of their argument and return null when it does not match, so callers must
 * test for null before executing.
 */
using ILogger = Common.Internal.ITextLogger;
using Contract.Common;
using Contract.Internal;
using Feature.Basic.Acceleration.Commands;

namespace Feature.Basic.Acceleration
{
    public class BasicAccelerationCommandFactory : IBasicAccelerationCommandFactory
    {
        private readonly ILogger _logger;

        public BasicAccelerationCommandFactory(ILogger logger)
        {
            _logger = logger;
        }

        public IConfiguratorCommand GetAllCommand()
        {
            return new GetAllBasicAcceleration(_logger);
        }

        public IConfiguratorCommand GetCommand(object parameter)
        {
            // A device selects which setting to read, and any other object yields no command.
            if (parameter is IDevice)
                return new GetBasicAcceleration(_logger, parameter as IDevice);
            return null;
        }

        public IConfiguratorCommand PutCommand(object parameter)
        {
            if (parameter is IBasicAcceleration)
                return new PutBasicAcceleration(_logger, parameter as IBasicAcceleration);
            return null;
        }
    }
}
