/*
 * Declares what the hub manager accepts: last-input time, foreground window bounds with screen
 * size, on-the-fly macro stops and display setting changes, on top of the generic hub manager
 * contract.
 */
using System;
using Common.Internal;

using Contract.Common;
using Contract.MacroLib;

namespace Hub.ApplicationEvents
{
    public interface IApplicationEventsManager : IHubManager<ApplicationEventsManager>
    {
        void SetLastInputInfo(uint time);
        void SetForegroundWindowRect(int left, int top, int right,
           int bottom, int cx_screen, int cy_screen);
        void OnOTFMacroStopped(Device  device, Macro macro);
        void OnDisplayChange(UInt32 setting, UInt32 width, UInt32 height);
        void SetDisplaySetting(UInt32 setting);
    }
}
