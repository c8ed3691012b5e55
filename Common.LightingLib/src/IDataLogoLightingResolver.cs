namespace Common.LightingLib
{
    using Contract.Common;
    using Contract.LightingEffectsLib;
    using Contract.LogoLightingEffectLib;

    /// <summary>
    /// The data logo lighting resolver interface.
    /// </summary>
    public interface IDataLogoLightingResolver 
    {
        /// <summary>
        /// Called when [add profile] is clicked.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <param name="prevProfile">The previous profile.</param>
        void OnAddProfile(Profile profile, Profile prevProfile);

        /// <summary>
        /// Called when [duplicate profile].
        /// </summary>
        /// <param name="oldProfile">Old profile clicked for duplicate.</param>
        /// <param name="newProfile">newly created duplicate profile.</param>
        void OnDuplicateProfile(Profile oldProfile, Profile newProfile);

        /// <summary>
        /// Called on profile change update the list of profile based on active profile.
        /// </summary>
        /// <param name="newProfile">The new profile activated.</param>
        /// <param name="oldProfile">The old profile deactivated.</param>
        void OnSwitchProfile(Profile newProfile, Profile oldProfile);

        /// <summary>
        /// Get the logo Effect.
        /// </summary>
        /// <param name="effect">
        /// The effect.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool Get(ref LogoLightingEffect effect);
    }
}
