/*
 * Declares the DPI, profile and lighting-pack change events that OnScreenDisplay raises.
 */
namespace Common.OnScreenDisplayLib
{
    public interface IOnScreenDisplay
    {
        event OnDPIChanged OnDPIChangedEvent;
        event OnProfileChanged OnProfileChangedEvent;
        event OnLightPacChanged OnLightPacChangedEvent;
    }
}
