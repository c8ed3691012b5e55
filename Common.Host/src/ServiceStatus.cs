namespace Common.Host
{
    /// <summary>
    /// Life cycle of the host service, plus the two moments the plug-ins wait for: the account
    /// service (BrisaRia) and the driver service becoming usable.
    /// </summary>
    public enum ServiceStatus
    {
        Starting,
        Started,
        Stopping,
        Stopped,
        BrisaRiaEnabled,
        DriverServiceEnabled
    }
}
