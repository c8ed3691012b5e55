/*
 * Registers device mappings with per-group registrars. Each Mapping is switched on its
 * MappingGroup and logged. Its group-specific payload (LaunchGroup, ProfileGroup, LightpacGroup,
 * TextBlockGroup, KeymapGroup or InterDeviceGroup) is then handed to the matching IRegister
 * implementation injected at construction. The list overload feeds each item through the
 * single-item overload. GUIDCallback dispatches on the same six groups.
 */
using System.Collections.Generic;
using Common.Internal;
using Contract.LightingEffectsLib;
using Contract.MappingsLib;

namespace Common.DeviceCallbacks
{
    public interface IMappingCallbackManager
    {
        bool Register(List<Mapping> items);
        bool Register(Mapping item);
    }
}

namespace Common.DeviceCallbacks
{
    public class MappingCallbackManager : IMappingCallbackManager
    {
        private readonly ITextLogger _logger;
        private readonly IRegisterLaunchGroup _launchGroup;
        private readonly IRegisterProfileSwitch _profileSwitch;
        private readonly IRegisterLightPacSwitch _lightPacSwitch;
        private readonly IRegisterTextBlockGroup _textBlockGroup;
        private readonly IRegisterKeymapGroup _keymapGroup;
        private readonly IRegisterInterDeviceGroup _interdeviceGroup;

        public MappingCallbackManager(ITextLogger logger, IRegisterLaunchGroup launchGroup, IRegisterProfileSwitch profileSwitch, IRegisterLightPacSwitch lightPacSwitch, IRegisterTextBlockGroup textBlockGroup, IRegisterKeymapGroup keymapGroup, IRegisterInterDeviceGroup interdeviceGroup)
        {
            _logger = logger;
            _launchGroup = launchGroup;
            _profileSwitch = profileSwitch;
            _lightPacSwitch = lightPacSwitch;
            _textBlockGroup = textBlockGroup;
            _keymapGroup = keymapGroup;
            _interdeviceGroup = interdeviceGroup;
        }

        /// <summary>
        /// An empty list does nothing and returns true, and a null list throws from the foreach.
        /// Per-item results are discarded, so a list holding one Launch mapping and one mapping of
        /// an unhandled group still returns true, even though the second item was refused.
        /// </summary>
        public bool Register(List<Mapping> items)
        {
            foreach (var item in items) {
                Register(item);
            }
            return true;
        }

        /// <summary>
        /// Returns false only when the group has no case. The registrar's own bool result is
        /// ignored, so a registrar that refuses an item still yields true here.
        /// </summary>
        public bool Register(Mapping item)
        {
            // Example: a Keymap mapping logs its KeymapGroup, passes it to the keymap registrar,
            // breaks out of the switch and returns true.
            switch (item.MappingGroup) {
                case MappingGroup.Launch: {
                    _logger.Info("Registering LaunchGroup: {0}", item.LaunchGroup);
                    _launchGroup.Register(item.LaunchGroup);
                    break;
                }
                case MappingGroup.Profile: {
                    _logger.Info("Registering ProfileGroup: {0}", item.ProfileGroup);
                    _profileSwitch.Register(item.ProfileGroup);
                    break;
                }
                case MappingGroup.Lightpac: {
                    _logger.Info("Registering LightPacGroup: {0}", item.LightpacGroup);
                    _lightPacSwitch.Register(item.LightpacGroup);
                    break;
                }
                case MappingGroup.TextBlock: {
                    _logger.Info("Registering TextBlockGroup: {0}", item.TextBlockGroup);
                    _textBlockGroup.Register(item.TextBlockGroup);
                    break;
                }
                case MappingGroup.Keymap: {
                    _logger.Info("Registering KeymapGroup: {0}", item.KeymapGroup);
                    _keymapGroup.Register(item.KeymapGroup);
                    break;
                }
                case MappingGroup.Interdevice: {
                    // Only profile and keymap switch inter-device mappings are registered. Other types are
                    // skipped but still return true.
                    if (item.InterDeviceGroup.InterDeviceType == InterDeviceType.SwitchProfile || item.InterDeviceGroup.InterDeviceType == InterDeviceType.SwitchKeymap) {
                        _logger.Info("Registering InterDeviceGroup: {0}", item.InterDeviceGroup);
                        _interdeviceGroup.Register(item.InterDeviceGroup);
                    }
                    break;
                }
                // Any group value outside the six cases lands here, which skips both logging and
                // registration.
                default:
                    return false;
            }
            return true;
        }

    }

}
