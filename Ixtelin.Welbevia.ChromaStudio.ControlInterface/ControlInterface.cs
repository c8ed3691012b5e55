using System.Collections.Generic;
using Contract.LightingEffectsLib;
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.ChromaStudio.ControlInterface
{
    /// <summary>
    /// A device's control on the Chroma Studio canvas. Each device plug-in assembly exports one
    /// UserControl implementing this; PluginFactory.getPlugin creates it and the studio places it on
    /// the canvas, then asks it where it stands and what it is when saving a light pac.
    /// </summary>
    public interface ControlInterface
    {
        /// <summary>Where the device sits on the canvas: X, Y, layer Z, angle and alignment offsets.</summary>
        DevPos GetPositioning();

        /// <summary>
        /// The control's identifying values; element 0 is the lighting region id the control
        /// shows (a device with several regions, such as an addressable strip, has one control per
        /// region).
        /// </summary>
        List<object> GetProperties();

        /// <summary>
        /// Every LED of the given device (or of its region, for a region-based device) as the
        /// control lays them out, by row and column, each carrying the effect assigned to it.
        /// </summary>
        List<DeviceLED> GetAllLEDs(DeviceInfo device);
    }
}
