/*
 * Declares the delegate signatures for the onboard memory callback events, and every one of them
 * reports the device handle of an operation. Profile, DPI, LED brightness, mapping, macro and
 * reset results carry a success flag, and those that address a slot also carry an int index. The
 * import and macro update delegates have no flag and mark started, completed or failed phases
 * instead.
 */
using System;
using Contract.MappingsLib;
using Contract.MacroLib;

namespace Common.DeviceCallbacks
{
    public delegate void EventDuplicateProfile(long handle, Guid guid, bool success);
    public delegate void EventAddProfile(long handle, int index, Guid guid, bool success);
    public delegate void EventDeleteProfile(long handle, int index, Guid guid, bool success);
    public delegate void EventRenameProfile(long handle, Guid guid, bool success);
    public delegate void EventSetProfile(long handle, Guid guid, bool success);
    public delegate void EventSetDpi(long handle, int index, Guid guid, bool success);
    public delegate void EventSetDpiStages(long handle, int index, Guid guid, bool success);
    public delegate void EventSetLedBrightness(long handle, int index, Guid guid, bool success);
    /// <summary>
    /// This is the only delegate here that also passes a Mappings payload alongside the outcome.
    /// </summary>
    public delegate void EventSetMappings(long handle, int index, Guid guid, Mappings mappings, bool success);
    public delegate void EventAddMacro(long handle, Guid guid, bool success);
    public delegate void EventRemoveMacro(long handle, Guid guid, bool success);
    public delegate void EventReset(long handle, bool success);
    public delegate void EventImportProfileStarted(long handle, Guid guid);
    public delegate void EventImportProfileCompleted(long handle, Guid guid);
    public delegate void EventUpdateMacroStarted(long handle, Guid guid);
    public delegate void EventUpdateMacroCompleted(long handle, Guid guid);
    public delegate void EventUpdateMacroFailed(long handle, Guid guid);
}
