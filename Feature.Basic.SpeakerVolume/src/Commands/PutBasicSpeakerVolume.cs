/*
 * Command that sends one speaker volume setting through a resolver and reports the resolver's bool
 * as Result. CanExecute requires a non-null setting and a BaseConfigurator that has this feature
 * and whose Device equals the setting's Device, so the setting must carry its target device.
 * Execute stores the outcome, and a false outcome also sets an Error message.
 */
using System;
using Contract.Internal;
using ILogger = Common.Internal.ITextLogger;
using Contract.Common;

namespace Feature.Basic.SpeakerVolume.Commands
{
    public class PutBasicSpeakerVolume : IConfiguratorCommand
    {
        private readonly ILogger _logger;
        private IBasicSpeakerVolume _vol;
        /// <summary>
        /// Stays false until Execute gets true from SetBasicStereoVolume, so Result reads false
        /// before any run.
        /// </summary>
        private bool _result;

        public PutBasicSpeakerVolume(ILogger logger, IBasicSpeakerVolume vol)
        {
            _logger = logger;
            _vol = vol;
        }

        public object Result { get { return _result; } }
        public object Error { get; set; }

        public bool CanExecute(object parameter)
        {

            if (_vol != null && parameter is BaseConfigurator)
            {
                BaseConfigurator isr = parameter as BaseConfigurator;

                if (isr.HasFeature(_vol) && isr.Device.Equals(_vol.Device))
                {
                    return true;
                }
            }
            return false;
        }

        public event System.EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            if (_vol != null && parameter is IBasicSpeakerVolumeResolver)
            {

                var isr = parameter as IBasicSpeakerVolumeResolver;
                _result = isr.SetBasicStereoVolume(_vol);
                if (!_result)
                {
                    Error = "SetBasicStereoVolume returned false";
                }
            }
            else
            {
                Error = "Execute failed";
            }
        }
    }
}
