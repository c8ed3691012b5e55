/*
 * Declares the macro callback contract: OTF start, stop, cancel and map notifications per Device,
 * the Macro produced when OTF recording completes, and macro execution requests given either a
 * MacroEvent or a GUID.
 */
using System;
using Contract.Common;
using Contract.MacroLib;
using Contract.MappingsLib;

namespace Common.DeviceCallbacks
{
    public delegate void OnStartOTF(Device device);
    public delegate void OnStopOTF(Device device);
    public delegate void OnMapOTF(Device device, Mapping mapping);
    public delegate void OnCancelOTF(Device device);
    public delegate void OnRecordOTFCompleted(Device device, Macro macro);
    public delegate void OnMacroEvent(MacroEvent macroEvent);
    public delegate void OnMacroEventGuid(Guid guid);
    /// <summary>
    /// All six values are ref parameters, so handlers write the rectangle edges and the cx_screen
    /// and cy_screen values back to the invoker; with several handlers attached, each sees the
    /// values left by the one before it.
    /// </summary>
    public delegate void OnMacroEventGetForegroundWindowRect(ref int left, ref int top, ref int right, ref int bottom, ref int cx_screen, ref int cy_screen);

    public interface IMacroCallback
    {
        event OnStartOTF StartOTFEvent;
        event OnStopOTF StopOTFEvent;
        event OnMapOTF MapOTFEvent;
        event OnCancelOTF CancelOTFEvent;
        event OnRecordOTFCompleted RecordOTFCompletedEvent;
        event OnMacroEvent ExecuteMacroEventEvent;
        event OnMacroEventGuid ExecuteMacroEventGuidEvent;
        event OnMacroEventGetForegroundWindowRect ExecuteMacroEventGetForegroundWindowRectEvent;
        void StartOTF(Device device);
        void StopOTF(Device device);
        void MapOTF(Device device, Mapping mapping);
        void CancelOTF(Device device);
        void RecordOTFCompleted(Device device, Macro macro);
        void ExecuteMacroEvent(MacroEvent macroEvent);
        /// <summary>
        /// Overloads ExecuteMacroEvent; this GUID form pairs with ExecuteMacroEventGuidEvent.
        /// </summary>
        void ExecuteMacroEvent(Guid guid);
        void ExecuteMacroEventGetForegroundWindowRect(ref int left, ref int top, ref int right, ref int bottom, ref int cx_screen, ref int cy_screen);
    }
}
