/*
 * Declares inter-device DPI notifications: a plain x and y change, and a switch that also carries
 * an int index. Each has its own event and matching method.
 */
namespace Common.DeviceCallbacks
{
    public delegate void OnInterDeviceDPIChange(long handle, uint x, uint y);
    public delegate void OnInterDeviceDPIStageSwitch(long handle, int index, uint x, uint y);

    public interface IInterDeviceDPICallback
    {
        event OnInterDeviceDPIChange InterDeviceDPIChangeEvent;
        event OnInterDeviceDPIStageSwitch InterDeviceDPIStageSwitchEvent;
        void InterDeviceDPIChange(long handle, uint x, uint y);
        void InterDeviceDPIStageSwitch(long handle, int index, uint x, uint y);
    }
}
