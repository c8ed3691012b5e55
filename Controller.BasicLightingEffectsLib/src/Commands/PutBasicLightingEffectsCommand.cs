/*
 * Applies a basic lighting setting through the device feature resolver inside its constructor,
 * recording success as the bool result and an error message on failure, so constructing it is the
 * whole operation.
 */
using Common.Configurator;
using Common.Internal;
using Contract.BasicLightingEffectsLib;
using Controller.BaseController;

namespace Controller.BasicLightingEffectsLib.Commands
{
    public class PutBasicLightingEffectsCommand : BaseBasicFeaturePutByFeatureCommand<BasicLightingEffects, bool>
    {
        public PutBasicLightingEffectsCommand(ITextLogger logger, BasicLightingEffects setting, IDeviceFeatureResolver<BasicLightingEffects> effects)
            : base(logger, setting)
        {
            var isOk = effects.Set(setting);
            _result = isOk;
            if (!isOk)
                Error = "set effect failed";
        }
    }
}
