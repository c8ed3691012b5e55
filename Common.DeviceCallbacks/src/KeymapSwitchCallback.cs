/*
 * Declares keymap switch notifications keyed by device handle and GUID.
 */
using System;
using Contract.MappingsLib;

namespace Common.DeviceCallbacks
{
    /// <summary>
    /// The SR variant below has exactly the same signature.
    /// </summary>
    public delegate void OnKeymapSwitch(long handle, Guid guid);
    public delegate void OnKeymapSwitchSR(long handle, Guid guid);

    public interface IKeymapSwitchCallback
    {
        event OnKeymapSwitch KeymapSwitchEvent;
        event OnKeymapSwitchSR KeymapSwitchSREvent;
        void KeymapSwitch(long handle, Guid guid);
    }
}
