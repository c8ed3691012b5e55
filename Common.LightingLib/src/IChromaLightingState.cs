namespace Common.LightingLib
{
    using Contract.Common;

    /// <summary>
    /// The chroma lighting state.
    /// </summary>
    public interface IChromaLightingState
    {
        /// <summary>
        /// The set state.
        /// </summary>
        /// <param name="state">
        /// The state.
        /// </param>
        /// <param name="device">The device.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool SetState(bool state, Device device);

        /// <summary>
        /// Deactivate the active effects.
        /// </summary>
        void DisableActiveEngine();

        /// <summary>
        ///  The connect device.
        /// </summary>
        /// <param name="connect">
        /// The connect.
        /// </param>
        /// <param name="device">
        /// The device.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool ConnectDevice(bool connect, Device device);
    }
}
