/*
 * Declares the per-group registration interfaces that MappingCallbackManager injects. Each has one
 * Register method for its payload type and returns a bool that the manager does not check.
 */
using Contract.Common;
using Contract.LightingEffectsLib;
using Contract.MappingsLib;

namespace Common.DeviceCallbacks
{
    public interface IRegisterInterDeviceGroup
    {
        bool Register(InterDeviceGroup item);
    }

    public interface IRegisterKeymapGroup
    {
        bool Register(KeymapGroup item);
    }

    public interface IRegisterLaunchGroup
    {
        bool Register(LaunchGroup item);
    }

    public interface IRegisterLightPacSwitch
    {
        /// <summary>
        /// The manager passes Mapping.LightpacGroup here, so that property must be usable as a
        /// LightingEffects.
        /// </summary>
        bool Register(LightingEffects item);
    }

    public interface IRegisterProfileSwitch
    {
        bool Register(Profile item);
    }

    public interface IRegisterTextBlockGroup
    {
        bool Register(TextBlockGroup item);
    }

}
