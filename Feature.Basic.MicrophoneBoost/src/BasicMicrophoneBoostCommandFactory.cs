/*
 * Builds the three microphone boost commands, which all share this factory's logger, and picks the
 * command from the runtime type of the parameter.
 */
using Contract.Internal;
using Contract.Common;
using Feature.Basic.MicrophoneBoost.Commands;
using ILogger = Common.Internal.ITextLogger;

namespace Feature.Basic.MicrophoneBoost
{
    public class BasicMicrophoneBoostCommandFactory : IBasicMicrophoneBoostCommandFactory
    {
        private readonly ILogger _logger;

        public BasicMicrophoneBoostCommandFactory(ILogger logger)
        {
            _logger = logger;
        }

        public IConfiguratorCommand GetAllCommand()
        {
            return new GetAllBasicMicrophoneBoost(_logger);
        }

        /// <summary>
        /// Any parameter that is not an IDevice, null included, yields null, so callers must check
        /// before use.
        /// </summary>
        public IConfiguratorCommand GetCommand(object parameter)
        {
            if (parameter is IDevice)
                return new GetBasicMicrophoneBoost(_logger, parameter as IDevice);

            return null;
        }

        /// <summary>
        /// Only an IBasicMicrophoneBoost yields a command; anything else, null included, gives
        /// null.
        /// </summary>
        public IConfiguratorCommand PutCommand(object parameter)
        {
            if (parameter is IBasicMicrophoneBoost)
                return new PutBasicMicrophoneBoost(_logger, parameter as IBasicMicrophoneBoost);

            return null;
        }
    }
}
