/*
 * Hands out the three speaker volume commands, giving each the logger the factory was built with.
 * GetAllCommand needs no input. GetCommand accepts only an IDevice and PutCommand only an
 * IBasicSpeakerVolume; any other parameter, null included, yields null rather than an error, so
 * callers must check the result before using it.
 */
using Contract.Common;
using Contract.Internal;

namespace Feature.Basic.SpeakerVolume
{
    // This factory class is designed to return commands that operate on given feature.
    public class BasicSpeakerVolumeCommandFactory : IBasicSpeakerVolumeCommandFactory
    {

        private readonly Common.Internal.ITextLogger _logger;
        public BasicSpeakerVolumeCommandFactory(Common.Internal.ITextLogger logger)
        {
            _logger = logger;
        }
        public IConfiguratorCommand GetAllCommand()
        {
            return new Commands.GetAllBasicSpeakerVolume(_logger);
        }

        public IConfiguratorCommand GetCommand(object parameter)
        {
            if (parameter is IDevice)
                return new Commands.GetBasicSpeakerVolume(_logger, parameter as IDevice);
            return null;
        }

        public IConfiguratorCommand PutCommand(object parameter)
        {
            if (parameter is IBasicSpeakerVolume)
                return new Commands.PutBasicSpeakerVolume(_logger, parameter as IBasicSpeakerVolume);
            return null;
        }
    }
}
