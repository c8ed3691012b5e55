/*
 * Builds configurator commands for the input source feature, each sharing the logger given at
 * construction. A get request turns its parameter into a device-scoped read command, and a put
 * request turns its parameter into a write command for an input source. The controller receives
 * this factory through the ICommandFactory interface registered for it.
 */
using System;
using Common.Configurator;
using Common.Internal;
using Contract.Audio.InputSourceLib;
using Contract.Common;
using Controller.Audio.InputSourceLib.Commands;

namespace Controller.Audio.InputSourceLib
{
    public class InputSourceCommandFactory : ICommandFactory<InputSourceCommandFactory>
    {
        private readonly ITextLogger _logger;

        public InputSourceCommandFactory(ITextLogger logger)
        {
            _logger = logger;
        }

        public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>()
            where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            // If parameter is not a Device, the command gets null. The outer as cast also returns
            // null rather than throwing when TFeature and TResult differ from the command's own
            // types, such as asking for a bool result.
            return new GetActiveInputSourceCommand(_logger, parameter as Device) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            // Likewise, a parameter that is not an InputSource becomes null, and a TResult other
            // than bool makes the cast return null.
            return new PutActiveInputSourceCommand(_logger, parameter as InputSource) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            throw new NotImplementedException();
        }
    }
}
