using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.ChromaStudio.LayoutInterface
{
    /// <summary>
    /// Offered by a device control whose LED layout depends on the connected device (for example
    /// a keyboard whose key layout follows the device's edition or region). The studio's
    /// PositioningHelper calls it once, after creating the control and before placing it on the
    /// canvas, so the control can build the layout that matches the device.
    /// </summary>
    public interface LayoutInterface
    {
        /// <summary>Builds the control's LED layout for the given device.</summary>
        void InitializeLayouts(DeviceInfo device);
    }
}
