/*
 * Builds the configurator command for each HTTP verb for speaker sound normalization, and gives
 * every command the logger received at construction. Get, get-all and put are supported, while
 * post and delete throw NotSupportedException. The caller's generic type arguments must fit the
 * concrete command's types, or the as-cast returns null instead of a command.
 */
using System;

using Common.Configurator;
using Common.Internal;
using Contract.Audio.SpeakerSoundNormalizationLib;
using Contract.Common;

namespace Controller.SpeakerSoundNormalizationLib
{
    public class SpeakerSoundNormalizationCommandFactory : ICommandFactory<SpeakerSoundNormalizationCommandFactory>
    {
        private readonly ITextLogger _logger;

        public SpeakerSoundNormalizationCommandFactory(ITextLogger logger)
        {
            _logger = logger;
        }

        public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>() where TFeature : IFeature
        {
            return new Commands.GetAllActiveSpeakerSoundNormalizationCommand(_logger) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // A parameter that is not a Device reaches the command as null, because the as-cast
            // yields null on a type mismatch.
            return new Commands.GetActiveSpeakerSoundNormalizationCommand(_logger, parameter as Device) as IConfiguratorCommand<TFeature,TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotSupportedException();
        }

        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // The same holds here: the parameter must be a SpeakerSoundNormalization, or the
            // command receives null.
            return new Commands.PutActiveSpeakerSoundNormalizationCommand(_logger, parameter as SpeakerSoundNormalization) as IConfiguratorCommand<TFeature,TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotSupportedException();
        }
    }
}
