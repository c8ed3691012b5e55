using Microsoft.Win32;

namespace Common.Host
{
    /// <summary>
    /// The host's side of the system notifications: the service control handler (or the debug
    /// form) reports what Windows told it here.
    /// </summary>
    public interface ISystemStatus
    {
        void OnSessionChange(SessionSwitchReason reason);

        void OnSystemShutdown();

        void OnPowerEvent(PowerModes mode);

        /// <summary>
        /// true when the monitor came on, false when it went off.
        /// </summary>
        void OnDisplayState(bool on);

        /// <summary>
        /// Remaining battery capacity in percent.
        /// </summary>
        void OnBatteryEvent(uint percentage);
    }
}
