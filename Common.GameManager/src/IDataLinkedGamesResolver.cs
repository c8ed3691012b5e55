namespace Common.GameManager
{
    using System;
    using System.Collections.Generic;
    using Contract.Common;
    using Contract.GameManager;

    /// <summary>
    /// Contract for tying games to device profiles and lighting packs, and for per-game cover art.
    /// Games are always identified by Guid. Profiles are passed as Profile objects but lighting
    /// packs only by Guid, so the lighting-pack members mirror the profile ones with an id in place
    /// of the object. Each link operation exists once for profiles and once for lighting packs, so
    /// a change to link rules has to be made in both. The switch methods take the old target's id
    /// as well as the new target, so an implementation can replace one specific existing link. The
    /// delete-cleanup methods take the profile or pack that is about to be removed, so they must
    /// run while it still exists. Every mutation reports its outcome only as a bool, with no reason
    /// given for a false result.
    /// </summary>
    public interface IDataLinkedGamesResolver
    {
        /// <summary>
        ///     Returns Hard and soft linked games to profiles.
        /// </summary>
        /// <returns>All linked games</returns>
        List<LinkedGames> LinkedGames();

        /// <summary>
        ///     Returns Hard and soft linked games to Lightingpacks.
        /// </summary>
        /// <returns>All linked games</returns>
        List<LinkedLightPackGames> LinkedLightPackGames();

        /// <summary>
        ///     Change cover art for specified game.
        /// </summary>
        /// <param name="gameInfo">Game</param>
        /// <param name="file">File path</param>
        /// <returns>True if success otherwise false</returns>
        bool ChangeCoverArt(GameSignatureInfo gameInfo, string file);

        /// <summary>
        ///     Set default cover art for specified game.
        /// </summary>
        /// <param name="gameGUID">Game guid</param>
        /// <returns>True if success otherwise false</returns>
        bool SetDefaultCoverArt(Guid gameGUID);

        /// <summary>
        ///     Create soft link between the container and the profile
        /// </summary>
        /// <param name="gameGuid">game container GUID</param>
        /// <param name="profile">profile</param>
        /// <returns>True if linked</returns>
        bool LinkGameToProfile(Guid gameGuid, Profile profile);

        /// <summary>
        ///     Create soft link between the container and the Lightingpack
        /// </summary>
        /// <param name="gameGuid">game container GUID</param>
        /// <param name="effect">LightingPack</param>
        /// <returns>True if linked</returns>
        bool LinkGameToLightPack(Guid gameGuid, Guid effect);

        /// <summary>
        ///     Create hard link between the container and the profile if the container does not have a link.
        ///     If the container has a link we do a hard link switch.
        /// </summary>
        /// <param name="gameGuid">game container GUID</param>
        /// <param name="profile">profile</param>
        /// <returns>True if linked</returns>
        bool UnLinkGameToProfile(Guid gameGuid, Profile profile);

        /// <summary>
        ///     Create hard link between the container and the Lightingpack if the container does not have a link.
        ///     If the container has a link we do a hard link switch.
        /// </summary>
        /// <param name="gameGuid">game container GUID</param>
        /// <param name="effect">LightingPack</param>
        /// <returns>True if linked</returns>
        bool UnLinkGameToLightPack(Guid gameGuid, Guid effect);

        /// <summary>
        ///     Unlinks the container from all profiles.
        /// </summary>
        /// <param name="gameGuid">game container GUID</param>
        /// <returns>True if unlinked</returns>
        bool UnLinkGameToAllProfiles(Guid gameGuid);

        /// <summary>
        ///     Unlinks the container from all Lightingpacks.
        /// </summary>
        /// <param name="gameGuid">game container GUID</param>
        /// <returns>True if unlinked</returns>
        bool UnLinkGameToAllLightPacks(Guid gameGuid);

        /// <summary>
        ///     Create or Set hard link on a container if already exists.
        /// </summary>
        /// <param name="gameGuid">game GUID</param>
        /// <param name="NewProfile">new profile to hard link to the container</param>
        /// <returns>True if hard link was added</returns>
        bool SwitchGameToNewProfile(Guid gameGuid, Guid oldProfileId, Profile NewProfile);

        /// <summary>
        ///     Create or Set hard link on a container if already exists.
        /// </summary>
        /// <param name="gameGuid">game GUID</param>
        /// <param name="NewProfile">new lightingPack to hard link to the container</param>
        /// <returns>True if hard link was added</returns>
        bool SwitchGameToNewLightPack(Guid gameGuid, Guid oldEffectId, Guid NewEffect);

        /// <summary>
        ///     Removes hard link of all containers that are hard linked to the soon to be deleted profile.
        /// </summary>
        /// <param name="profile">profile</param>
        /// <returns>True if the link was removed</returns>
        bool UnlinkAllGamesOnDeleteProfile(Profile profile);

        /// <summary>
        ///     Removes hard link of all containers that are hard linked to the soon to be deleted LightingPack.
        /// </summary>
        /// <param name="effect">LightingPack</param>
        /// <returns>True if the link was removed</returns>
        bool UnlinkAllGamesOnDeleteLightPack(Guid effect);
    }
}
