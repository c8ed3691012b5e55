/*
 * Relays macro notices to subscribers, one event per method, with arguments passed unchanged. The
 * OTF group (start, stop, map, cancel, record completed) carries the Device. Macro execution can
 * be keyed by a MacroEvent or by a GUID through two overloads, and one method asks a subscriber
 * for window geometry.
 */
using Common.DeviceCallbacks;
using Contract.Common;
using Contract.MacroLib;
using Contract.MappingsLib;

namespace Hub.DeviceEvents
{
    public class MacroCallback : IMacroCallback
    {
        public event OnStartOTF StartOTFEvent;
        public event OnStopOTF StopOTFEvent;
        public event OnMapOTF MapOTFEvent;
        public event OnCancelOTF CancelOTFEvent;
        public event OnRecordOTFCompleted RecordOTFCompletedEvent;
        public event OnMacroEvent ExecuteMacroEventEvent;
        public event OnMacroEventGuid ExecuteMacroEventGuidEvent;
        public event OnMacroEventGetForegroundWindowRect ExecuteMacroEventGetForegroundWindowRectEvent;

        public void StartOTF(Device device)
        {
            StartOTFEvent?.Invoke(device);
        }

        public void StopOTF(Device device)
        {
            StopOTFEvent?.Invoke(device);
        }

        public void MapOTF(Device device, Mapping mapping)
        {
            MapOTFEvent?.Invoke(device, mapping);
        }

        public void CancelOTF(Device device)
        {
            CancelOTFEvent?.Invoke(device);
        }

        public void RecordOTFCompleted(Device device, Macro macro)
        {
            RecordOTFCompletedEvent?.Invoke(device, macro);
        }

        public void ExecuteMacroEvent(MacroEvent macroEvent)
        {
            ExecuteMacroEventEvent?.Invoke(macroEvent);
        }

        /// <summary>
        /// This overload raises ExecuteMacroEventGuidEvent, not ExecuteMacroEventEvent, so handlers
        /// of the MacroEvent form never see it.
        /// </summary>
        public void ExecuteMacroEvent(System.Guid guid)
        {
            ExecuteMacroEventGuidEvent?.Invoke(guid);
        }

        /// <summary>
        /// Values flow both ways by ref: a subscriber may write the rectangle and screen sizes back
        /// to the caller. With no subscriber, all six arguments come back exactly as passed. With
        /// several subscribers, each runs in turn on the same variables, so the last write wins.
        /// </summary>
        public void ExecuteMacroEventGetForegroundWindowRect(ref int left, ref int top, ref int right, ref int bottom, ref int cx_screen, ref int cy_screen)
        {
            ExecuteMacroEventGetForegroundWindowRectEvent?.Invoke(ref left, ref top, ref right, ref bottom, ref cx_screen, ref cy_screen);
        }
    }
}
