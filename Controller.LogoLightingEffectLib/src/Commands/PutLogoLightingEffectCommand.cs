/*
 * Applies a logo lighting effect as soon as the command is built. The resolver's Set call runs in
 * the constructor, its outcome becomes the command result, and a failure also sets Error.
 */
namespace Controller.LogoLightingEffectLib.Commands
{
    using Common.GlobalAppSettingsLib;
    using Common.Internal;
    using Contract.Common;
    using Contract.LogoLightingEffectLib;
    using Controller.BaseController;

    public class PutLogoLightingEffectCommand : BaseBasicFeaturePutByFeatureCommand<LogoLightingEffect, bool>
    {
        public PutLogoLightingEffectCommand(ITextLogger logger, LogoLightingEffect setting, IDeviceFeatureResolver<LogoLightingEffect> effect, IGlobalAppSettings appSettings) : base(logger, setting) 
        {
            _logger.Info("set basic lighting ");
            // The device changes at this point, so the caller only reads the stored outcome
            // afterwards.
            var result = effect.Set(setting);
            _result = result;
            if (!result) Error = "set effect failed";
        }

        public PutLogoLightingEffectCommand(ITextLogger logger, LogoLightingEffect setting, IDeviceFeatureResolver<LogoLightingEffect> effects) : base(logger, setting)
        {
            var result = effects.Set(setting);
            _result = result;
            if (!result) Error = "set effect failed";
        }


    }
}
