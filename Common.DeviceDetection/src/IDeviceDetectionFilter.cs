/*
 * Contract that decides from raw pid, eid and handle values whether a device counts as connected
 * or removed.
 */
namespace Common.DeviceDetection
{
    public interface IDeviceDetectionFilter
    {
        bool IsDeviceConnected(uint pid, uint eid, long handle);

        bool IsDeviceRemoved(uint pid, uint eid, long handle);

        void SetDeviceDetection(IDeviceDetection deviceDetection);
    }
}
