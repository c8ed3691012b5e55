/*
 * Exposes game management over ASP.NET Web API. Each action passes its route and body values to
 * one of two injected services and wraps the outcome in an HTTP result. The game manager handles
 * scanning, the local and user game lists, played time, colors and cover art. The linked-games
 * resolver handles links between games and profiles or light packs. List actions fetch signature
 * records from the game manager, then fill in link data from the resolver by matching entry GUIDs.
 * Most actions log errors and return a 500, but the color, default and cover-art actions near the
 * end differ.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Web.Http;
using Common.GameManager;
using Common.Internal;
using Contract.Common;
using Contract.GameManager;

namespace Controller.GameManagerLib
{
    /// <summary>
    /// Web API controller whose routes are selected by the ActionName values below, so renaming a
    /// method does not change its route but editing an ActionName does.
    /// </summary>
    public class GameManagerController : ApiController
    {
        /// <summary>
        /// Receives only exception messages from the catch blocks; nothing else is logged.
        /// </summary>
        private readonly ITextLogger _logger;
        /// <summary>
        /// Source of game signature records, scan control, played time, colors and cover art. Most
        /// actions use it directly, but the unlink actions call it through a null-conditional, so
        /// they still reach the resolver when it is null.
        /// </summary>
        private readonly IGameManager _gameManager;
        /// <summary>
        /// Holds the game-to-profile and game-to-light-pack link records that the list actions use
        /// to decorate game manager results.
        /// </summary>
        private readonly IDataLinkedGamesResolver _linkedGamesResolver;

        /// <summary>
        /// Stores the three dependencies without checking them, so a null one only shows up when an
        /// action uses it.
        /// </summary>
        public GameManagerController(ITextLogger logger, IGameManager gameManager,
            IDataLinkedGamesResolver linkedGamesResolver)
        {
            _logger = logger;
            _gameManager = gameManager;
            _linkedGamesResolver = linkedGamesResolver;
        }

        [HttpPost]
        [ActionName("linkgametoprofile")]
        public IHttpActionResult LinkGameToProfile(Guid gameGUID, [FromBody] Profile profile)
        {
            // Stays false unless the resolver call returns, and it is only sent back on the
            // success path.
            var result = false;
            try
            {
                result = _linkedGamesResolver.LinkGameToProfile(gameGUID, profile);
            }
            catch (NullReferenceException e)
            {
                _logger.Error(e.Message);
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
            return Ok(result);
        }

        [HttpPost]
        [ActionName("linkgametolightpack")]
        public IHttpActionResult LinkGameToLightPack(Guid gameGUID, Guid effectGuid)
        {
            var result = false;
            try
            {
                result = _linkedGamesResolver.LinkGameToLightPack(gameGUID, effectGuid);
            }
            catch (NullReferenceException e)
            {
                _logger.Error(e.Message);
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }

            return Ok(result);
        }

        [HttpPut]
        [ActionName("unlinkgametoprofile")]
        public IHttpActionResult UnLinkGameToProfile(Guid gameGUID, [FromBody] Profile profile)
        {
            var result = false;
            try
            {
                // The link is first removed on the game manager side, and only then in the
                // resolver. If the first call throws, the resolver is never called and the request
                // ends in a 500.
                _gameManager?.UnlinkGame(gameGUID);
                // The response value comes only from the resolver. The game manager's unlink call
                // above contributes nothing to it.
                result = _linkedGamesResolver.UnLinkGameToProfile(gameGUID, profile);
            }
            catch (NullReferenceException e)
            {
                _logger.Error(e.Message);
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
            return Ok(result);
        }

        [HttpPut]
        [ActionName("unlinkgametolightpack")]
        public IHttpActionResult UnLinkGameToLightPack(Guid gameGUID, Guid effectGuid)
        {
            var result = false;
            try
            {
                // Same two-step order as the profile unlink: game manager first, then the
                // resolver, with only the resolver's return value reported.
                _gameManager?.UnlinkGame(gameGUID);
                result = _linkedGamesResolver.UnLinkGameToLightPack(gameGUID, effectGuid);
            }
            catch (NullReferenceException e)
            {
                _logger.Error(e.Message);
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
            return Ok(result);
        }

        [HttpDelete]
        [ActionName("unlinkgame")]
        public IHttpActionResult UnLinkGameToAllProfiles(Guid gameGUID)
        {
            var result = false;
            try
            {
                // Removes this game from every profile. The game manager is told first, then the
                // resolver drops all profile links for the GUID.
                _gameManager?.UnlinkGame(gameGUID);
                result = _linkedGamesResolver.UnLinkGameToAllProfiles(gameGUID);
            }
            catch (NullReferenceException e)
            {
                _logger.Error(e.Message);
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
            return Ok(result);
        }

        [HttpDelete]
        [ActionName("unlinklightpackgame")]
        public IHttpActionResult UnLinkGameToAllLightPacks(Guid gameGUID)
        {
            var result = false;
            try
            {
                // The light-pack counterpart of the all-profiles unlink, with the same call order
                // and result rule.
                _gameManager?.UnlinkGame(gameGUID);
                result = _linkedGamesResolver.UnLinkGameToAllLightPacks(gameGUID);
            }
            catch (NullReferenceException e)
            {
                _logger.Error(e.Message);
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
            return Ok(result);
        }

        /// <summary>
        /// No verb attribute, so Web API infers GET from the "Get" prefix of the method name.
        /// </summary>
        [ActionName("getalllocalgames")]
        public IHttpActionResult GetAllLocalGames()
        {
            IEnumerable<GameSignatureInfo> result = null;
            try
            {
                // Unlike the unlink actions, this uses the game manager without a null check. A
                // null manager therefore ends in the message-bearing 500 branch.
                result = _gameManager.GetLocalGameList();
            }
            catch (NullReferenceException e)
            {
                _logger.Error(e.Message);
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
            return Ok(result);
        }

        [ActionName("startscan")]
        [HttpGet]
        public IHttpActionResult StartScan()
        {
            var result = false;
            try
            {
                result = _gameManager.StartScan();
            }
            catch (NullReferenceException e)
            {
                _logger.Error(e.Message);
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
            return Ok(result);
        }

        [AcceptVerbs("GET")]
        [ActionName("stopscan")]
        public IHttpActionResult StopScan()
        {
            var result = false;
            try
            {
                result = _gameManager.StopScan();
            }
            catch (NullReferenceException e)
            {
                _logger.Error(e.Message);
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
            return Ok(result);
        }

        [AcceptVerbs("GET")]
        [ActionName("clearlocalgamelist")]
        public IHttpActionResult ClearLocalGameList()
        {
            // Left unassigned here. That compiles because every catch branch returns, so the Ok
            // below only runs after an assignment in the try.
            GameScannerErrorCodeEnum result;
            try
            {
                result = _gameManager.ClearLocalGameList();
            }
            catch (NullReferenceException e)
            {
                _logger.Error(e.Message);
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
            return Ok(result);
        }

        [AcceptVerbs("GET")]
        [ActionName("getusergamelist")]
        public IHttpActionResult GetUserGameList()
        {
            List<GameSignatureInfo> result = null;
            try
            {
                // ToList runs the returned sequence inside the try, so a failure during
                // enumeration is caught here and does not happen later during serialization.
                result = _gameManager.GetUserGameList().ToList();
            }
            catch (NullReferenceException e)
            {
                _logger.Error(e.Message);
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
            return Ok(result);
        }

        [AcceptVerbs("GET")]
        [ActionName("clearusergamelist")]
        public IHttpActionResult ClearUserGameList()
        {
            GameScannerErrorCodeEnum result;
            try
            {
                result = _gameManager.ClearUserGameList();
            }
            catch (NullReferenceException e)
            {
                _logger.Error(e.Message);
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
            return Ok(result);
        }

        [HttpPost]
        [ActionName("addgametousergamelist")]
        public IHttpActionResult AddGameToUserGameList(string filePath)
        {
            GameScannerErrorCodeEnum result;
            try
            {
                // The file path comes from the query string, not the body. It is passed on
                // unchanged, and the game manager's enum code is returned with a 200 even when
                // that code reports a failure.
                result = _gameManager.AddGameToUserGameList(filePath);
            }
            catch (NullReferenceException e)
            {
                _logger.Error(e.Message);
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
            return Ok(result);
        }

        [HttpPost]
        [ActionName("gettotalplayedtime")]
        public IHttpActionResult GetTotalPlayedTime([FromBody] GameSignatureInfo gameInfo)
        {
            // Stays 0 only if the call throws, but then a catch branch returns, so the client sees
            // either the manager's value or a 500.
            var result = 0;
            try
            {
                result = _gameManager.GetTotalPlayedTime(gameInfo);
            }
            catch (NullReferenceException e)
            {
                _logger.Error(e.Message);
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
            return Ok(result);
        }

        [HttpGet]
        [ActionName("getgameslinkedtoprofile")]
        public IHttpActionResult GetGamesLinkedToProfile(Guid profileId)
        {
            // Starts as an empty list, so a profile with no linked games returns an empty array,
            // not null.
            IList<GameSignatureInfo> result = new List<GameSignatureInfo>();

            try
            {
                GameSignatureInfo gameSignatureInfo = null;
                // Keeps resolver entries where any linked profile has the requested ProfileId. An
                // entry whose LinkedProfiles is null throws here and ends the whole request in the
                // message-bearing 500.
                foreach (var linkedGame in _linkedGamesResolver.LinkedGames().Where(x => x.LinkedProfiles.Any(y => y.ProfileId.Equals(profileId))))
                {
                    // Looks up the full record for each linked GUID. If a GUID has no record, the
                    // entry is skipped. For example, three matching links with one unknown GUID
                    // return two games.
                    gameSignatureInfo = _gameManager.GetGameSignatureInfo(linkedGame.GameEntryGUID);
                    if (gameSignatureInfo == null)
                        continue;
                    // IsLinked is set to true and the link data is written straight onto the
                    // record the manager returned.
                    gameSignatureInfo.IsLinked = true;
                    gameSignatureInfo.LinkedProfiles = linkedGame.LinkedProfiles;
                    result.Add(gameSignatureInfo);
                }
            }
            catch (NullReferenceException e)
            {
                _logger.Error(e.Message);
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
            return Ok(result);
        }

        [HttpGet]
        [ActionName("getgameslinkedtolightpack")]
        public IHttpActionResult GetGamesLinkedToLightPack(Guid effectId)
        {
            IList<GameSignatureInfo> result = new List<GameSignatureInfo>();

            try
            {
                GameSignatureInfo gameSignatureInfo;
                // Keeps only light-pack links whose LinkedLightPack equals the requested effect
                // ID, then resolves and decorates them the same way as the profile variant.
                foreach (
                    var linkedGame in
                        _linkedGamesResolver.LinkedLightPackGames().Where(x => x.LinkedLightPack.Equals(effectId)))
                {
                    gameSignatureInfo = _gameManager.GetGameSignatureInfo(linkedGame.GameEntryGUID);
                    if (gameSignatureInfo == null)
                        continue;
                    gameSignatureInfo.IsLinked = true;
                    gameSignatureInfo.LinkedLightPack = linkedGame.LinkedLightPack;
                    result.Add(gameSignatureInfo);
                }
            }
            catch (NullReferenceException e)
            {
                _logger.Error(e.Message);
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
            return Ok(result);
        }

        [HttpGet]
        [ActionName("getallgamesfromprofile")]
        public IHttpActionResult GetAllGamesFromProfile(Guid profileId)
        {
            var allGameList = new List<GameSignatureInfo>();

            try
            {
                GameSignatureInfo gameSignatureInfo;
                // Combines local and user games into one list. This list is the search space for
                // the matching below.
                allGameList.AddRange(_gameManager.GetLocalGameList());
                allGameList.AddRange(_gameManager.GetUserGameList());
                allGameList.ToList();
                // Goes through every linked game, not only those for this profile. Every list game
                // that has a link record gets its LinkedProfiles set, whichever profile it belongs
                // to.
                foreach (var linkedGame in _linkedGamesResolver.LinkedGames())
                {
                    // SingleOrDefault throws InvalidOperationException when a GUID appears twice,
                    // for example when a game is in both the local and user lists. That ends the
                    // request in the bare 500.
                    gameSignatureInfo =
                        allGameList.SingleOrDefault(x => x.EntryGUID.Equals(linkedGame.GameEntryGUID));
                    if (gameSignatureInfo != null)
                    {
                        gameSignatureInfo.LinkedProfiles = linkedGame.LinkedProfiles;
                        // IsLinked here is relative to the requested profile. A game linked only
                        // to other profiles gets false but still carries their LinkedProfiles.
                        // Games with no link record keep whatever IsLinked the manager gave them.
                        gameSignatureInfo.IsLinked = linkedGame.LinkedProfiles.Any(x => x.ProfileId.Equals(profileId));
                        // Appends the device keys to the record's existing LinkedDevices. A null
                        // LinkedDeviceProfile or LinkedDevices throws and ends in the
                        // message-bearing 500.
                        gameSignatureInfo.LinkedDevices.AddRange(linkedGame.LinkedDeviceProfile.Keys);
                    }
                }
            }
            catch (NullReferenceException e)
            {
                _logger.Error(e.Message);
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
            return Ok(allGameList);
        }

        [HttpGet]
        [ActionName("getlinkedgamesfromprofile")]
        public IHttpActionResult GetLinkedGamesFromProfile(Guid profileId)
        {
            // Returns the resolver's own link records instead of game signature records.
            var linkedGames = new List<LinkedGames>();
            try
            {
                foreach (var linkedGame in _linkedGamesResolver.LinkedGames())
                {
                    // Matches on the profiles in LinkedDeviceProfile values, not on LinkedProfiles
                    // as the getgameslinkedtoprofile action does. A null LinkedDeviceProfile
                    // counts as no match instead of throwing.
                    if (linkedGame.LinkedDeviceProfile?.Values.Any(x => x.ProfileId.Equals(profileId)) ?? false)
                    {
                        linkedGames.Add(linkedGame);
                    }
                }
            }
            catch (NullReferenceException e)
            {
                _logger.Error(e.Message);
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
            return Ok(linkedGames);
        }

        [HttpGet]
        [ActionName("getallgames")]
        public IHttpActionResult GetAllGames()
        {
            var allGameList = new List<GameSignatureInfo>();

            try
            {
                GameSignatureInfo gameSignatureInfo;
                allGameList.AddRange(_gameManager.GetLocalGameList());
                allGameList.AddRange(_gameManager.GetUserGameList());
                allGameList.ToList();
                // First pass adds profile links: profiles, device keys and IsLinked true for each
                // list game that has a profile link record.
                foreach (var linkedGame in _linkedGamesResolver.LinkedGames())
                {
                    gameSignatureInfo =
                        allGameList.SingleOrDefault(x => x.EntryGUID.Equals(linkedGame.GameEntryGUID));
                    if (gameSignatureInfo != null)
                    {
                        gameSignatureInfo.LinkedProfiles = linkedGame.LinkedProfiles;
                        gameSignatureInfo.IsLinked = true;
                        gameSignatureInfo.LinkedDevices.AddRange(linkedGame.LinkedDeviceProfile.Keys);
                    }
                }

                // Second pass adds light-pack links to the same records after the profile pass. A
                // game linked in either pass ends with IsLinked true, and neither pass ever sets
                // it back to false.
                foreach (var linkedGame in _linkedGamesResolver.LinkedLightPackGames())
                {
                    // Same duplicate-GUID rule as in the profile pass: two list entries with one
                    // EntryGUID throw and produce the bare 500.
                    gameSignatureInfo = allGameList.SingleOrDefault(x => x.EntryGUID.Equals(linkedGame.GameEntryGUID));
                    if (gameSignatureInfo != null)
                    {
                        gameSignatureInfo.LinkedLightPack = linkedGame.LinkedLightPack;
                        gameSignatureInfo.IsLinked = true;
                    }
                }
            }
            catch (NullReferenceException e)
            {
                _logger.Error(e.Message);
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
            return Ok(allGameList);
        }

        [HttpGet]
        [ActionName("getexecutables")]
        public IHttpActionResult GetExecutables()
        {
            IList<GameSignatureInfo> result = new List<GameSignatureInfo>();

            try
            {
                // Replaces the empty starting list with whatever the manager returns, so a null
                // return is sent as null.
                result = _gameManager.GetAllExecutables();
            }
            catch (NullReferenceException e)
            {
                _logger.Error(e.Message);
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }

            return Ok(result);
        }

        [HttpPut]
        [ActionName("switchtonewprofile")]
        public IHttpActionResult SwitchToNewProfile(Guid gameGUID, Guid oldProfileId, [FromBody] Profile newProfile)
        {
            bool result = false;
            try
            {
                // Moves the game's link from the old profile to the body's profile in the
                // resolver. The game manager is not involved, unlike the unlink actions.
                result = _linkedGamesResolver.SwitchGameToNewProfile(gameGUID, oldProfileId, newProfile);
            }
            catch (NullReferenceException e)
            {
                _logger.Error(e.Message);
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
            return Ok(result);
        }
        [HttpPut]
        [ActionName("switchtonewlightpack")]
        public IHttpActionResult SwitchToNewLightPack(Guid gameGUID, Guid oldEffectId, Guid effectGUID)
        {
            bool result = false;
            try
            {
                // Light-pack counterpart of the profile switch: the old effect ID is replaced by
                // effectGUID for this game, and only the resolver's result is returned.
                result = _linkedGamesResolver.SwitchGameToNewLightPack(gameGUID, oldEffectId, effectGUID);
            }
            catch (NullReferenceException e)
            {
                _logger.Error(e.Message);
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
            return Ok(result);
        }

        [HttpGet]
        [ActionName("getmostplayedgames")]
        public IHttpActionResult GetMostPlayedGames()
        {
            var mostPlayedGames = new List<GameSignatureInfo>();
            try
            {
                // Starts from the manager's most-played list, then applies profile and light-pack
                // link data in two passes, the same way as getallgames.
                mostPlayedGames.AddRange(_gameManager.GetAllMostPlayedGames());
                mostPlayedGames.ToList();
                GameSignatureInfo gameSignatureInfo;
                foreach (var linkedGame in _linkedGamesResolver.LinkedGames())
                {
                    gameSignatureInfo =
                        mostPlayedGames.SingleOrDefault(x => x.EntryGUID.Equals(linkedGame.GameEntryGUID));
                    if (gameSignatureInfo != null)
                    {
                        gameSignatureInfo.LinkedProfiles = linkedGame.LinkedProfiles;
                        gameSignatureInfo.LinkedDevices.AddRange(linkedGame.LinkedDeviceProfile.Keys);
                        gameSignatureInfo.IsLinked = true;
                    }
                }

                foreach (var linkedGame in _linkedGamesResolver.LinkedLightPackGames())
                {
                    gameSignatureInfo =
                        mostPlayedGames.SingleOrDefault(x => x.EntryGUID.Equals(linkedGame.GameEntryGUID));
                    if (gameSignatureInfo != null)
                    {
                        gameSignatureInfo.LinkedLightPack = linkedGame.LinkedLightPack;
                        gameSignatureInfo.IsLinked = true;
                    }
                }
                // Returns from inside the try, so both catch branches provide the only other exits
                // and the method needs no return after them.
                return Ok(mostPlayedGames);
            }
            catch (NullReferenceException e)
            {
                _logger.Error(e.Message);
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
        }

        [HttpGet]
        [ActionName("getmostplayedlightpackgames")]
        public IHttpActionResult GetMostPlayedLightPackGames()
        {
            var mostPlayedGames = new List<GameSignatureInfo>();
            try
            {
                mostPlayedGames.AddRange(_gameManager.GetAllMostPlayedGames());
                mostPlayedGames.ToList();

                foreach (var linkedGameLightPack in _linkedGamesResolver.LinkedLightPackGames())
                {
                    // Only light-pack links are applied here. LinkedProfiles and LinkedDevices
                    // keep the manager's values, and a game linked only to a profile keeps the
                    // manager's IsLinked.
                    var gameSignatureInfo = mostPlayedGames.SingleOrDefault(x => x.EntryGUID.Equals(linkedGameLightPack.GameEntryGUID));
                    if (gameSignatureInfo != null)
                    {
                        gameSignatureInfo.LinkedLightPack = linkedGameLightPack.LinkedLightPack;
                        gameSignatureInfo.IsLinked = true;
                    }
                }
                return Ok(mostPlayedGames);
            }
            catch (NullReferenceException e)
            {
                _logger.Error(e.Message);
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
        }

        /// <summary>
        /// The color actions have no try/catch. An exception from the game manager is not logged
        /// here and goes to Web API's own exception handling instead of the 500 shapes used above.
        /// </summary>
        [HttpPost]
        [ActionName("getgamecolor")]
        public IHttpActionResult GetGameColor(GameSignatureInfo gameInfo)
        {
            string result = null;
            result = _gameManager.GetGameColor(gameInfo);
            return Ok(result);
        }

        [HttpGet]
        [ActionName("getgamecolorfromexe")]
        public IHttpActionResult GetGameColorFromExe(string path)
        {
            string result = null;
            result = _gameManager.GetGameColorFromExe(path);
            return Ok(result);
        }

        /// <summary>
        /// The color comes from the query string and the game from the body. They are passed to the
        /// manager in reversed order: game first, then color.
        /// </summary>
        [HttpPost]
        [ActionName("setgamecolor")]
        public IHttpActionResult SetGameColor(string color, [FromBody] GameSignatureInfo gameInfo)
        {
            var result = false;
            result = _gameManager.SetGameColor(gameInfo, color);
            return Ok(result);
        }

        [HttpPost]
        [ActionName("setdefault")]
        public IHttpActionResult SetDefault(GameSignatureInfo gameInfo)
        {
            var result = false;

            // Checks for the game only among profile-linked games. A game linked only to a light
            // pack gets "Game not found", and a duplicate GUID throws out of the action because
            // there is no catch here.
            var repGames =
                _linkedGamesResolver.LinkedGames().SingleOrDefault(x => x.GameEntryGUID.Equals(gameInfo.EntryGUID));
            if (repGames == null)
            {
                // Stops before any reset, so neither the color nor the cover art changes for an
                // unknown game.
                return InternalServerError(new Exception("Game not found"));
            }
            // Resets the color first and the cover art only if that worked. For example, a color
            // reset that returns false skips the cover art and responds false, while success
            // responds with the cover-art result.
            result = _gameManager.SetDefaultColor(gameInfo);
            if (result)
            {
                result = _linkedGamesResolver.SetDefaultCoverArt(gameInfo.EntryGUID);
            }
            return Ok(result);
        }

        [HttpGet]
        [ActionName("getcoverart")]
        public IHttpActionResult GetCoverArt(Guid gameGUID)
        {
            // Its initial value is overwritten at once. What matters is the null and empty checks
            // that follow.
            string resultInfo = String.Empty;
            resultInfo = _gameManager.GetCoverArt(gameGUID);

            // The manager's value wins when it is non-empty. Otherwise the code falls back to
            // CustomCoverArt from the game's link record, if there is one.
            if (string.IsNullOrEmpty(resultInfo))
            {
                var result = _linkedGamesResolver.LinkedGames().SingleOrDefault(x => x.GameEntryGUID.Equals(gameGUID));
                if (result != null)
                {
                    resultInfo = result.CustomCoverArt;
                }
            }
            // Never returns null: with no manager art and no link record, or a null custom art,
            // the response is an empty string.
            return Ok(resultInfo ?? String.Empty);
        }

        [HttpPost]
        [ActionName("changecoverart")]
        public IHttpActionResult ChangeCoverArt([FromBody] GameSignatureInfo gameInfo, string file)
        {
            // Never changed, so any request that gets through the checks and the resolver call
            // without throwing gets true.
            bool result = true;
            try
            {
                // Unlike SetDefault, this lookup is inside the try. A duplicate GUID or a null
                // gameInfo is caught and returned as a 500.
                if (_linkedGamesResolver.LinkedGames().SingleOrDefault(x => x.GameEntryGUID.Equals(gameInfo.EntryGUID)) == null)
                {
                    return InternalServerError(new Exception("Game not found"));
                }
                // A null path makes this constructor throw ArgumentNullException and an empty path
                // ArgumentException, both before the existence check. The general catch then
                // returns them as a 500.
                var fileInfo = new FileInfo(file);

                // The image path is checked on the server's file system, so it must be a path the
                // service process can reach.
                if (!File.Exists(file))
                {
                    return InternalServerError(new Exception("Image not found"));
                }
                _linkedGamesResolver.ChangeCoverArt(gameInfo, file);
            }
            catch (NullReferenceException e)
            {
                _logger.Error(e.Message);
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                // Unlike the other actions, the general branch passes the exception object itself
                // to the 500 result instead of returning an empty one.
                return InternalServerError(e);
            }
            return Ok(result);
        }
    }
}
