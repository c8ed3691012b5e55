namespace Common.LightingLib
{
    using Contract.BasicLightingEffectsLib;
    using Contract.Common;
    using Contract.LightingEffectsLib;

    /// <summary>
    /// Basic light effect resolver.
    /// </summary>
    public interface IDataBasicLightingResolver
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
        /// Get the basic Lighting Effects from stored data.
        /// </summary>
        /// <param name="effect">Lighting effect effect reference.</param>
        /// <returns>True on success else false.</returns>
        bool Get(ref BasicLightingEffects effect);
    }
}
