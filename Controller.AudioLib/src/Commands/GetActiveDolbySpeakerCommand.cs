using Common.Internal;
using Contract.Common;
using Contract.Audio.DolbySpeakerLib;
using Controller.BaseController;

namespace Controller.AudioLib.Commands
{
    /// <summary>
    /// Reads the Dolby speaker setting of one device, returning DolbySpeaker.
    /// </summary>
    public class GetActiveDolbySpeakerCommand : BaseAdvancedFeatureGetByDeviceCommand<DolbySpeaker, DolbySpeaker>
    {
        #region Constructor

        public GetActiveDolbySpeakerCommand(ITextLogger logger, Device device) : base(logger, device) { }

        #endregion
    }
}
