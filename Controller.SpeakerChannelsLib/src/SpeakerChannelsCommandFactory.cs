/*
 * Builds the SpeakerChannels command objects that callers ask for by HTTP-style operation:
 * get-all, get by device and put each get a new command sharing the injected logger, while post
 * and delete throw NotSupportedException.
 */
using System;
using Common.Configurator;
using Common.Internal;
using Contract.Audio.SpeakerChannelsLib;
using Contract.Common;
using Controller.SpeakerChannelsLib.Commands;

namespace Controller.SpeakerChannelsLib
{
    public class SpeakerChannelsCommandFactory : ICommandFactory<SpeakerChannelsCommandFactory>
    {
        private readonly ITextLogger _logger;

        public SpeakerChannelsCommandFactory(ITextLogger logger)
        {
            _logger = logger;
        }

        public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>() where TFeature : IFeature
        {
            // The result is cast with as, so type arguments other than SpeakerChannels and List of
            // SpeakerChannels give null, not an exception.
            return new GetAllActiveSpeakerChannelsCommand(_logger) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // The parameter is cast with as, so an argument that is not a Device reaches the
            // command as null.
            return new GetActiveSpeakerChannelsCommand(_logger, (parameter as Device)) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotSupportedException();
        }

        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // Likewise, a parameter that is not SpeakerChannels becomes null, and a TResult other
            // than bool makes the whole result null.
            return new PutActiveSpeakerChannelsCommand(_logger, (parameter as SpeakerChannels)) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotSupportedException();
        }
    }
}
