namespace Common.LightingLib
{
    using System;
    using System.Collections.Generic;

    using Contract.Common;
    using Contract.LightingEffectsLib;

    /// <summary>
    /// The data lighting resolver.
    /// </summary>
    public interface IDataLightingResolver
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        int Id { get; set; }

        /// <summary>
        /// Save Light pack.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>flase in case of exception or error</returns>
        bool SaveLightPac(LightingEffects item);

        /// <summary>
        /// Delete Light pack.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>return flase in case of exception or error</returns>
        bool DeleteLightPac(Guid id);

        /// <summary>
        /// The delete all light packs.
        /// </summary>
        /// <returns>return flase in case of exception or error</returns>
        bool DeleteAllLightPacs();

        /// <summary>
        /// The rename light pack.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <returns>return flase in case of exception or error</returns>
        bool RenameLightPac(Guid id, string name);

        /// <summary>
        /// Gets the light packs.
        /// </summary>
        IList<LightingEffects> LightPacks { get; }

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
        /// Get the Lighting pac.
        /// </summary>
        /// <param name="lightPac">
        ///  The light pac.
        /// </param>
        /// <returns>flase in case of exception or error.</returns>
        bool Get(ref LightingEffects lightPac);

        /// <summary>
        /// Set the Light pac.
        /// </summary>
        /// <param name="lightPac">
        /// The light pac.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool Set(LightingEffects lightPac);

        /// <summary>
        /// Add the Light pac.
        /// </summary>
        /// <param name="lightPac">
        /// The light pac.
        /// </param>
        /// <returns> flase in case of exception or error.</returns>
        bool Add(LightingEffects lightPac);

        /// <summary>
        /// Gets the default start off power managment effects.
        /// </summary>
        /// <param name="effects">The effects.</param>
        /// <returns>return flase in case of exception or error.</returns>
        bool GetDefaultStartOTFMEffects(ref LightingEffects effects);

        /// <summary>
        /// Gets the default stop off power managment effects.
        /// </summary>
        /// <param name="effects">The effects.</param>
        /// <returns>return flase in case of exception or error.</returns>
        bool GetDefaultStopOTFMEffects(ref LightingEffects effects);

        /// <summary>
        /// Gets the active light pack.
        /// </summary>
        /// <returns>The <see cref="LightingEffects"/>.</returns>
        LightingEffects GetActiveLightPac();

        /// <summary>
        /// Get the default effects.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>
        /// Light Pac with default effects.
        /// </returns>
        LightingEffects GetDefaultEffect(Device device);
    }
}
