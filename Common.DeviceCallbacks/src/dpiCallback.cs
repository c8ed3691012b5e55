/*
 * Declares DPI notifications for a change, a clutch and a stage switch, each with a device handle
 * and x and y values; the stage switch also carries an int index. There is one method per kind,
 * and it takes the same parameters as its plain delegate.
 */
using Contract.Common;

namespace Common.DeviceCallbacks
{
    public delegate void OnDPIChange(long handle, uint x, uint y);
    public delegate void OnDPIChangeSR(long handle, uint x, uint y);
    public delegate void OnDPIClutch(long handle, uint x, uint y);
    public delegate void OnDPIClutchSR(long handle, uint x, uint y);
    public delegate void OnDPIStageSwitch(long handle, int index, uint x, uint y);
    public delegate void OnDPIStageSwitchSR(long handle, int index, uint x, uint y);

    public interface IDPICallback
    {
        event OnDPIChange DPIChangeEvent;
        event OnDPIChangeSR DPIChangeSREvent;
        event OnDPIClutch DPIClutchEvent;
        event OnDPIChangeSR DPIClutchSREvent;
        event OnDPIStageSwitch DPIStageSwitchEvent;
        event OnDPIStageSwitchSR DPIStageSwitchSREvent;
        void DPIChange(long handle, uint x, uint y);
        void DPIClutch(long handle, uint x, uint y);
        void DPIStageSwitch(long handle, int index, uint x, uint y);
    }
}
