/*
 * Callback signatures for device detection: the managed stages (pre-add, loading, add, post-add,
 * pre-remove, remove, post-remove, loaded) receive an event-arguments object, while the two native
 * ones receive raw identifiers.
 */
namespace Common.DeviceDetection
{
    public delegate void OnPreDeviceAdded(PreDeviceDetection_EventArgs args);

    public delegate void OnDeviceLoading(DeviceDetection_EventArgs args);

    public delegate void OnDeviceAdded(DeviceDetection_EventArgs args);

    public delegate void OnPostDeviceAdded(DeviceDetection_EventArgs args);

    public delegate void OnPreDeviceRemoved(PreDeviceDetection_EventArgs args);

    public delegate void OnDeviceRemoved(DeviceDetection_EventArgs args);

    public delegate void OnPostDeviceRemoved(DeviceDetection_EventArgs args);

    public delegate void OnDeviceLoaded(DeviceDetection_EventArgs args);

    /// <summary>
    /// The native callbacks pass bare pid, eid and handle values; IDeviceDetection exposes methods
    /// with this same parameter shape.
    /// </summary>
    public delegate void OnDeviceAddedNative(uint pid, uint eid, long handle);

    public delegate void OnDeviceRemovedNative(uint pid, uint eid, long handle);
}
