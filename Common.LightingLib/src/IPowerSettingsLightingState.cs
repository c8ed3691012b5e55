namespace Common.LightingLib
{
    /// <summary>
    /// power settings lighting state.
    /// </summary>
    public interface IPowerSettingsLightingState
    {
        /// <summary>
        /// Resets the state.
        /// </summary>
        /// <returns>true on success else false.</returns>
        bool ResetState();
    }
}
