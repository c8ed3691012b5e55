/*
 * Combines macro and UI-settings resolving with running macro commands and asking whether a device
 * is in OFTM.
 */
using Common.Configurator;
using Common.Internal;
using Contract.MacroLib;
using Contract.Common;

namespace Common.MacroLib
{
    public interface IMacroManager : IMacroResolver, IFeatureResolver<Contract.UISettingsLib.UISettings>
    {
        bool ExecuteCommand<TResult>(IMacroCommand<TResult> command);
        bool IsDeviceInOFTM(Device device);
    }  
}
