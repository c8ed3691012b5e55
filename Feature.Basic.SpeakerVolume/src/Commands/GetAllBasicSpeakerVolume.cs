/*
 * Command that fetches the speaker volume through a resolver and collects each value it gets in a
 * list exposed as Result. CanExecute asks a BaseConfigurator whether it has this feature, while
 * Execute takes an IBasicSpeakerVolumeResolver, so the two checks treat their parameter as
 * different types. Each Execute that gets a non-null value appends another entry.
 */
using System;
using System.Collections.Generic;
using Contract.Internal;
using ILogger = Common.Internal.ITextLogger;

namespace Feature.Basic.SpeakerVolume.Commands
{
    public class GetAllBasicSpeakerVolume : IConfiguratorCommand
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Starts empty and is never cleared, so Result grows by one for each non-null reading.
        /// </summary>
        private List<IBasicSpeakerVolume> _basicStereoVolumes;

        public GetAllBasicSpeakerVolume(ILogger logger)
        {
            _logger = logger;
            _basicStereoVolumes = new List<IBasicSpeakerVolume>();
        }

        public object Result { get { return _basicStereoVolumes; } }
        public object Error { get; set; }

        public bool CanExecute(object parameter)
        {

            if (parameter is BaseConfigurator && (parameter as BaseConfigurator).HasFeature(new BasicSpeakerVolume()))
                return true;
            return false;
        }

        public event System.EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            if (parameter is IBasicSpeakerVolumeResolver)
            {

            var b = (parameter as IBasicSpeakerVolumeResolver).GetBasicStereoVolume();
            if (b != null)
            {
                _basicStereoVolumes.Add(b);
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
