/*
 * Contract for a source that raises native add and remove events and answers per-device queries
 * keyed by vendor and product ids. Start and Stop report success as a bool.
 */
namespace Common.DeviceDetection
{
    public interface IDeviceDetectionManager
    {
        event OnDeviceAddedNative DeviceAddedNative;

        event OnDeviceRemovedNative DeviceRemovedNative;

        string SKUID(uint vid, uint pid, long handle);

        string SerialNumber(uint vid, uint pid, long handle);

        uint Layout(uint vid, uint pid, uint eid, long handle);

        string Name(uint vid, uint pid, uint eid, string skuid);

        uint Type(uint vid, uint pid, uint eid, string skuid);

        bool Start();

        bool Stop();
    }
}
