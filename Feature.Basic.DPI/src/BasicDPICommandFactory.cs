/*
 * Builds the three DPI configurator commands, each sharing the factory's logger. The get and put
 * builders check the parameter's type and return null when it does not match, so callers must
 * check for null.
 */
using ILogger = Common.Internal.ITextLogger;
using Contract.Internal;

namespace Feature.Basic.DPI
{
    public class BasicDPICommandFactory : IBasicDPICommandFactory
    {
        private readonly ILogger _logger;

        public BasicDPICommandFactory(ILogger logger)
        {
            _logger = logger;
        }

        public IConfiguratorCommand GetAllCommand()
        {
            return new Feature.Basic.DPI.Commands.GetAllBasicDPI(_logger);
        }

        public IConfiguratorCommand GetCommand(object parameter)
        {
            // Only an IDevice gives a command bound to that device; null or any other object gives
            // null.
            if (parameter is Contract.Common.IDevice)
                return new Feature.Basic.DPI.Commands.GetBasicDPI(_logger, parameter as Contract.Common.IDevice);

            return null;
        }

        public IConfiguratorCommand PutCommand(object parameter)
        {
            if (parameter is IBasicDPI)
                return new Feature.Basic.DPI.Commands.PutBasicDPI(_logger, parameter as IBasicDPI);

            return null;
        }
    }
}
