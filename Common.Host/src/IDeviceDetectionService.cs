namespace Common.Host
{
    /// <summary>
    /// Same shape as the Common.DeviceDetection delegates of the same name; declared here too
    /// because Common.DeviceDetection builds on Common.Host, and the host imports only this.
    /// </summary>
    public delegate void OnDeviceAddedNative(uint pid, uint eid, long handle);

    public delegate void OnDeviceRemovedNative(uint pid, uint eid, long handle);

    /// <summary>
    /// Device enumeration that the host feeds with the plug and unplug notifications Windows
    /// sends it (326 DeviceDetectionThread); implemented by the device plug-in.
    /// </summary>
    public interface IDeviceDetectionService
    {
        event OnDeviceAddedNative DeviceAddedHost;

        event OnDeviceRemovedNative DeviceRemovedHost;

        /// <summary>
        /// type is the DBT_ event code: Win32PInvoke.DBT_DEVICEARRIVAL or DBT_DEVICEREMOVECOMPLETE.
        /// </summary>
        void UpdateDevice(uint vid, uint pid, uint type);
    }
}
