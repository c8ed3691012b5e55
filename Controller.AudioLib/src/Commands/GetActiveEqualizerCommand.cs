using Common.Internal;
using Contract.Common;
using Contract.Audio.EqualizerLib;
using Controller.BaseController;

namespace Controller.AudioLib.Commands
{
    /// <summary>
    /// Reads the equalizer of one device, returning Equalizer.
    /// </summary>
    public class GetActiveEqualizerCommand : BaseAdvancedFeatureGetByDeviceCommand<Equalizer, Equalizer>
    {
        #region Constructor

        public GetActiveEqualizerCommand(ITextLogger logger, Device device) : base(logger, device) { }

        #endregion
    }
}
