using Microsoft.Win32;

namespace Common.Host
{
    public delegate void OnPowerStatusChanged(PowerModes powerStatus);

    public delegate void OnDisplayStateChanged(DisplayStatus status);

    public delegate void OnBatteryPercentageChanged(uint percentage);

    public delegate void OnSessionChanged(SessionSwitchReason reason);

    /// <summary>
    /// System notifications as the plug-ins receive them. The host feeds them in through
    /// ISystemStatus; both interfaces are served by the one SystemEventsHandler singleton.
    /// </summary>
    public interface ISystemEvents
    {
        /// <summary>
        /// Raised first for every power event.
        /// </summary>
        event OnPowerStatusChanged OnPowerStatusChangedEvent;

        /// <summary>
        /// Raised after OnPowerStatusChangedEvent, for the SignalR relays that tell the clients.
        /// </summary>
        event OnPowerStatusChanged OnPowerStatusChangedEventSR;

        /// <summary>
        /// Raised last, once every OnPowerStatusChangedEvent handler has run.
        /// </summary>
        event OnPowerStatusChanged OnPostPowerStatusChangedEvent;

        event OnDisplayStateChanged OnDisplayStateChangedEvent;

        event OnBatteryPercentageChanged OnBatteryPercentageChangedEvent;

        event OnSessionChanged OnSessionChangedEvent;
    }
}
