namespace Common.Host
{
    public delegate void OnStopService();

    public delegate void OnServiceStatusChanged(ServiceStatus status);

    /// <summary>
    /// Service life cycle shared between the host and the plug-ins.
    /// </summary>
    public interface IServiceStatus
    {
        /// <summary>
        /// Raised when the service is asked to stop itself; the host then calls Stop().
        /// </summary>
        event OnStopService OnStopServiceEvent;

        event OnServiceStatusChanged OnServiceStatusChangedEvent;

        /// <summary>
        /// Reports a new status to every OnServiceStatusChangedEvent subscriber.
        /// </summary>
        void ServiceStatusChanged(ServiceStatus status);
    }
}
