namespace Common.LightingLib
{
    using Contract.Common;
    using Contract.LightingEffectsLib;

    /// <summary>
    /// Lighting effect management interface.
    /// </summary>
    public interface ILightingEffectsManager
    {
        /// <summary>
        /// The refresh lighting effects.
        /// </summary>
        /// <param name="device">The device.</param>
        void RefreshLightingEffects(Device device);

        /// <summary>
        /// Gets the list frame pixel.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>List of frame pixels.</returns>
        System.Collections.Generic.List<FramePixel> GetListFramePixel(Device device);
    }
}
