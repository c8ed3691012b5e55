using System;
using System.Diagnostics;
using Microsoft.Win32;

namespace Common.Host
{
    /// <summary>
    /// Forwards what the host reports through ISystemStatus to the ISystemEvents subscribers.
    /// Registered once as a singleton for both interfaces (326 BootStrapper), so the host and
    /// the plug-ins share this instance. A throwing subscriber is logged and does not stop the
    /// others, since the host calls in from its service control handler.
    /// </summary>
    public class SystemEventsHandler : ISystemStatus, ISystemEvents
    {
        public event OnPowerStatusChanged OnPowerStatusChangedEvent;

        public event OnPowerStatusChanged OnPowerStatusChangedEventSR;

        public event OnPowerStatusChanged OnPostPowerStatusChangedEvent;

        public event OnDisplayStateChanged OnDisplayStateChangedEvent;

        public event OnBatteryPercentageChanged OnBatteryPercentageChangedEvent;

        public event OnSessionChanged OnSessionChangedEvent;

        public void OnSessionChange(SessionSwitchReason reason)
        {
            Trace.TraceInformation($"SystemEventsHandler: session change {reason}");
            Raise(OnSessionChangedEvent, h => h(reason));
        }

        /// <summary>
        /// A shutdown is passed on as a suspend, so the listeners put the devices in the same
        /// state (firmware mode, detection stopped) as before sleep.
        /// </summary>
        public void OnSystemShutdown()
        {
            Trace.TraceInformation("SystemEventsHandler: system shutdown");
            OnPowerEvent(PowerModes.Suspend);
        }

        public void OnPowerEvent(PowerModes mode)
        {
            Trace.TraceInformation($"SystemEventsHandler: power event {mode}");
            Raise(OnPowerStatusChangedEvent, h => h(mode));
            Raise(OnPowerStatusChangedEventSR, h => h(mode));
            Raise(OnPostPowerStatusChangedEvent, h => h(mode));
        }

        public void OnDisplayState(bool on)
        {
            var status = on ? DisplayStatus.POWERDISPLAY_ON : DisplayStatus.POWERDISPLAY_OFF;
            Trace.TraceInformation($"SystemEventsHandler: display state {status}");
            Raise(OnDisplayStateChangedEvent, h => h(status));
        }

        public void OnBatteryEvent(uint percentage)
        {
            Raise(OnBatteryPercentageChangedEvent, h => h(percentage));
        }

        private static void Raise<T>(T handlers, Action<T> invoke) where T : Delegate
        {
            if (handlers == null)
            {
                return;
            }

            foreach (var handler in handlers.GetInvocationList())
            {
                try
                {
                    invoke((T)handler);
                }
                catch (Exception e)
                {
                    Trace.TraceError($"SystemEventsHandler: {handler.Method.Name} failed: {e.Message}");
                }
            }
        }
    }
}
