/*
 * Command that reads the speaker volume for one device and keeps it as Result. CanExecute is true
 * only while nothing has been read yet and the BaseConfigurator both has this feature and has a
 * Device equal to the one given at construction. Once a non-null reading is stored, later calls to
 * CanExecute return false and later calls to Execute only set Error.
 */
using System;
using Contract.Internal;
using ILogger = Common.Internal.ITextLogger;
using Contract.Common;

namespace Feature.Basic.SpeakerVolume.Commands
{
    public class GetBasicSpeakerVolume : IConfiguratorCommand
    {
        private readonly ILogger _logger;
        private IDevice _device;
        /// <summary>
        /// Null until a successful Execute; both methods also use it as a run-once flag.
        /// </summary>
        private IBasicSpeakerVolume _vol;

        public GetBasicSpeakerVolume(ILogger logger, IDevice device)
        {
            _logger = logger;
            _device = device;
        }

        public object Result { get { return _vol; } }
        public object Error { get; set; }

        public bool CanExecute(object parameter)
        {

            if (_vol == null && parameter is BaseConfigurator)
            {
                BaseConfigurator isr = parameter as BaseConfigurator;
                if (isr.HasFeature(new BasicSpeakerVolume()) && isr.Device.Equals(_device))
                {
                    return true;
                }
            }
            return false;
        }

        public event System.EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            if (_vol == null && parameter is IBasicSpeakerVolumeResolver)
            {

                var b = (parameter as IBasicSpeakerVolumeResolver).GetBasicStereoVolume();
                if (b != null)
                {
                    _vol = b;
                    return;
                }
            }
            else
            {
                Error = "Execute failed";
            }
        }
    }
}
