using Common.Configurator;
using Common.Internal;
using Contract.Audio.DolbySpeakerLib;
using Contract.Audio.EqualizerLib;
using Contract.Common;
using System;
using AudioCommands = Controller.AudioLib.Commands;

namespace Controller.AudioLib
{
    /// <summary>
    /// Supplies the audio commands by HTTP verb and feature type (DolbySpeaker or Equalizer); only
    /// Get and Put are supported, the others throw NotImplementedException.
    /// </summary>
    public class AudioCommandFactory : ICommandFactory<AudioCommandFactory>
    {
        #region Private Fields

        private readonly ITextLogger _logger;

        #endregion

        #region Constructor

        public AudioCommandFactory(ITextLogger logger)
        {
            _logger = logger;
        }

        #endregion

        public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>() where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // Yields null for another feature, or unless TResult is the feature itself; a non-Device
            // parameter reaches the command as null.
            if (typeof(TFeature) == typeof(DolbySpeaker))
            {
                return new AudioCommands.GetActiveDolbySpeakerCommand(_logger, parameter as Device) as IConfiguratorCommand<TFeature, TResult>;
            }
            if (typeof(TFeature) == typeof(Equalizer))
            {
                return new AudioCommands.GetActiveEqualizerCommand(_logger, parameter as Device) as IConfiguratorCommand<TFeature, TResult>;
            }
            return null;
        }

        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // Yields null for another feature, or unless TResult is bool.
            if (typeof(TFeature) == typeof(DolbySpeaker))
            {
                return new AudioCommands.PutActiveDolbySpeakerCommand(_logger, parameter as DolbySpeaker) as IConfiguratorCommand<TFeature, TResult>;
            }
            if (typeof(TFeature) == typeof(Equalizer))
            {
                return new AudioCommands.PutActiveEqualizerCommand(_logger, parameter as Equalizer) as IConfiguratorCommand<TFeature, TResult>;
            }
            return null;
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }
    }
}
