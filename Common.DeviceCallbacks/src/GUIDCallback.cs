/*
 * Routes GUID notifications to per-feature callbacks. GUIDCallback does not implement
 * IGUIDCallback; it takes one as a dependency and subscribes to its GUIDEvent in the constructor.
 * From then on, each raised event is dispatched by its MappingGroup to the launch, profile,
 * lightpac, text block, keymap or inter-device callback. It is the dispatch counterpart of
 * MappingCallbackManager, which registers mappings for the same six groups.
 */
using System;
using Common.Internal;
using Contract.MappingsLib;

namespace Common.DeviceCallbacks
{
    /// <summary>
    /// Carries the device handle, a GUID that is passed on unchanged to the selected handler, and
    /// the group that picks that handler.
    /// </summary>
    public delegate void OnGUIDCallback(long handle, Guid guid, MappingGroup type);

    public interface IGUIDCallback
    {
        event OnGUIDCallback GUIDEvent;
        void GUIDCallback(long handle, Guid guid, MappingGroup type);
    }
}

namespace Common.DeviceCallbacks
{

    public class GUIDCallback
    {
        private readonly ITextLogger _logger;
        private readonly IGUIDCallback _guidCallback;
        private readonly ILaunchProgramCallback _launchCallback;
        private readonly IProfileCallback _profileCallback;
        private readonly ILightPacCallback _lightPacCallback;
        private readonly ITextBlockCallback _textBlockCallback;
        private readonly IKeymapSwitchCallback _keymapSwitchCallback;
        private readonly IInterDeviceCallback _interdeviceCallback;

        public GUIDCallback(ITextLogger logger, IGUIDCallback guidCallback, ILaunchProgramCallback launchCallback, IProfileCallback profileCallback, ILightPacCallback lightPacCallback, ITextBlockCallback textBlockCallback, IKeymapSwitchCallback keymapCallback, IInterDeviceCallback interdeviceCallback)
        {
            _logger = logger;
            _guidCallback = guidCallback;
            _launchCallback = launchCallback;
            _profileCallback = profileCallback;
            _lightPacCallback = lightPacCallback;
            _textBlockCallback = textBlockCallback;
            _keymapSwitchCallback = keymapCallback;
            _interdeviceCallback = interdeviceCallback;

            // Subscribing in the constructor makes dispatch live as soon as the instance is built;
            // the package registers it as a singleton, so one container attaches at most one such
            // handler.
            _guidCallback.GUIDEvent += Callback_GUIDEvent;
        }

        private void Callback_GUIDEvent(long handle, Guid guid, MappingGroup type)
        {
            // Any MappingGroup value without a case falls out of the switch and is ignored without
            // logging.
            switch (type) {
                case MappingGroup.Launch: {
                    _launchCallback.LaunchProgram(handle, guid);
                    break;
                }
                case MappingGroup.Profile: {
                    _profileCallback.ProfileSwitch(handle, guid);
                    break;
                }
                case MappingGroup.Lightpac: {
                    // Unlike the other handlers, the lightpac switch receives only the GUID, and
                    // the handle is dropped.
                    _lightPacCallback.LightPacSwitch(guid);
                    break;
                }
                case MappingGroup.TextBlock: {
                    _textBlockCallback.TextBlock(handle, guid);
                    break;
                }
                case MappingGroup.Keymap: {
                    _keymapSwitchCallback.KeymapSwitch(handle, guid);
                    break;
                }
                case MappingGroup.Interdevice: {
                    _interdeviceCallback.InterDevice(handle, guid);
                    break;
                }
            }
        }
    }

}
