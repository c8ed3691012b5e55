/*
 * Declares the input source commands: one reads the active input source of a device, and one
 * writes an input source and yields a bool. Both pass their arguments straight to generic base
 * commands.
 */
using Common.Internal;
using Contract.Audio.InputSourceLib;
using Contract.Common;
using Controller.BaseController;

namespace Controller.Audio.InputSourceLib.Commands
{
    public class GetActiveInputSourceCommand : BaseAdvancedFeatureGetByDeviceCommand<InputSource, InputSource>
    {
        public GetActiveInputSourceCommand(ITextLogger logger, Device device)
            : base(logger, device)
        {
        }
    }

    public class PutActiveInputSourceCommand : BaseAdvancedFeaturePutByFeatureCommand<InputSource, bool>
    {
        public PutActiveInputSourceCommand(ITextLogger logger, InputSource item)
            : base(logger, item)
        {
        }
    }
}
