/*
 * Keeps two in-memory caches of per-game links, one mapping a game GUID to profiles and one to a
 * single lightpack GUID, each backed by a folder holding one record per game. When the accounts
 * service raises OnPreLoadUserSettings, both caches are rebuilt from storage through
 * IServerWriter, under _lock. Each public mutator first changes the cached entry and then writes
 * or deletes that game's record, named by the game GUID. Failures are logged and returned as false
 * instead of thrown. Profile links are held twice, as the LinkedProfiles list and as
 * LinkedDeviceProfile keyed by the device's Product_ID, and every profile mutator updates both.
 */
using Common.GameManager;
using Common.Internal;
using Common.BrisaRia.Accounts;
using Common.Storage;
using Contract.Central;
using Contract.Common;
using Contract.GameManager;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Resolver.Storage.LinkedGameLib
{

    public class LinkedGamesResolver : IDataLinkedGamesResolver
    {
        private readonly ITextLogger _logger;
        private readonly Utility _util;
        private readonly IServerWriter _server;
        private readonly IAccounts _account;
        /// <summary>
        /// Cache of profile links. Lookups use Single on the game GUID, so at most one entry per
        /// game is expected. The list object is never reassigned, only cleared and refilled.
        /// </summary>
        private List<LinkedGames> _linkedGames;
        /// <summary>
        /// Cache of lightpack links, one lightpack GUID per game entry.
        /// </summary>
        private List<LinkedLightPackGames> _linkedLightPackGames;
        public LinkedGamesResolver(ITextLogger logger, Utility util, IServerWriter writer, IAccounts account)
        {
            _logger = logger;
            _util = util;
            _server = writer;
            _account = account;
            _linkedGames = new List<LinkedGames>();
            _linkedLightPackGames = new List<LinkedLightPackGames>();
            // The constructor loads nothing, so both caches stay empty until the accounts event
            // first fires.
            _account.OnPreLoadUserSettings += _account_OnPreLoadUserSettings;
        }

        /// <summary>
        /// The status value is ignored. Every raise reloads both caches from storage.
        /// </summary>
        void _account_OnPreLoadUserSettings(UserSettingsChangedEnum status)
        {
            LoadLinkedGames();
            LoadLinkedLightPackGames();
        }

        /// <summary>
        /// Taken only by the two load methods, so two reloads cannot clear and refill the same list
        /// at once.
        /// </summary>
        private object _lock = new object();

        /// <summary>
        /// An empty path makes this a no-op, and the cache keeps its current contents. The list
        /// returned by ReadLinkedGames is discarded, because it is the same _linkedGames instance.
        /// </summary>
        private void LoadLinkedGames()
        {
            string path = _util.GetLinkedGamesFilePath();

            if (string.IsNullOrEmpty(path))
                return;

            try
            {
                lock (_lock)
                {
                    ReadLinkedGames(path);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        private void LoadLinkedLightPackGames()
        {
            string path = _util.GetLinkedLightPackGamesFilePath();

            if (string.IsNullOrEmpty(path))
                return;

            try
            {
                lock (_lock)
                {
                    ReadLinkedLightPackGames(path);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Lists the record files in the folder and reads each one into a fresh LinkedGames. A file
        /// that fails to read is skipped without a log entry, so the cache can end up shorter than
        /// the folder. A null writer returns the cache untouched.
        /// </summary>
        private List<LinkedGames> ReadLinkedGames(string path)
        {
            try
            {
                if (_server is null)
                    return _linkedGames;
                // The list is cleared only after the folder is read. If ReadFiles fails, the
                // previous links are kept.
                // Start - Reading Game Guids
                List<string> fileNames = new List<string>();
                if (!_server.ReadFiles(path, ref fileNames))
                    return _linkedGames;
                // End - Reading Game Guids
                _linkedGames.Clear();

                foreach (var fileName in fileNames)
                {
                    var linkedGames = new LinkedGames();
                    // Splits each listed path back into folder and name without extension. For
                    // example, "folder/3f2a…-….ext" becomes Read("folder", "3f2a…-…"), which
                    // matches how Write stores records under GameEntryGUID.ToString().
                    if (_server.Read(
                        Path.GetDirectoryName(fileName),
                        Path.GetFileNameWithoutExtension(fileName),
                        ref linkedGames))
                        _linkedGames.Add(linkedGames);


                }
                return _linkedGames;
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return _linkedGames;
            }
        }

        /// <summary>
        /// Same procedure as ReadLinkedGames, for lightpack records. The cache is cleared only
        /// after ReadFiles succeeds, so a failed listing keeps the previous entries.
        /// </summary>
        private List<LinkedLightPackGames> ReadLinkedLightPackGames(string path)
        {
            try
            {
                if (_server is null) return _linkedLightPackGames;

                List<string> fileNames = new List<string>();
                if (!_server.ReadFiles(path, ref fileNames))
                    return _linkedLightPackGames;
                _linkedLightPackGames.Clear();

                foreach (var fileName in fileNames)
                {
                    var linkedLightPackGames = new LinkedLightPackGames();
                    if (_server.Read(
                        Path.GetDirectoryName(fileName),
                        Path.GetFileNameWithoutExtension(fileName),
                        ref linkedLightPackGames))
                        _linkedLightPackGames.Add(linkedLightPackGames);


                }
                return _linkedLightPackGames;
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return _linkedLightPackGames;
            }
        }

        /// <summary>
        /// For a known game, the profile is refused if LinkedProfiles already holds an Equal
        /// profile; otherwise it is appended to both collections. For an unknown game, a new entry
        /// is created and added to the cache. In both cases the game's whole record is rewritten.
        /// The cache is changed before Write, so a false from Write leaves the cache and the stored
        /// record differing until the next reload.
        /// </summary>
        public virtual bool LinkGameToProfile(Guid gameGuid, Profile profile)
        {
            try
            {
                LinkedGames currGame = null;
                // Any and then Single: if two entries share the GUID, Single throws, and the catch
                // returns false.
                if (_linkedGames.Any(x => x.GameEntryGUID == gameGuid))
                {
                    currGame = _linkedGames.Single(x => x.GameEntryGUID == gameGuid);
                    if (currGame.LinkedProfiles.Any(x => x.Equals(profile)))
                    {
                        _logger.Error(string.Format("{0}: Game is already linked to a profile {1}.", MethodBase.GetCurrentMethod().Name, profile.ProfileId));
                        return false;
                    }
                    // Dictionary.Add throws if this device's Product_ID is already a key. That
                    // happens before LinkedProfiles is changed, so the two collections stay in
                    // step and nothing is written. The exception is caught, and false is
                    // returned.
                    currGame.LinkedDeviceProfile.Add(profile.Device.Product_ID, profile);
                    currGame.LinkedProfiles.Add(profile);
                }
                else
                {
                    currGame = new LinkedGames
                    {
                        GameEntryGUID = gameGuid
                    };
                    currGame.LinkedProfiles.Add(profile);
                    currGame.LinkedDeviceProfile.Add(profile.Device.Product_ID, profile);
                    _linkedGames.Add(currGame);
                }

                // The record name is the GUID in the default "D" format, e.g.
                // "xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx". The read path depends on that name.
                return _server.Write(_util.GetLinkedGamesFilePath(), currGame.GameEntryGUID.ToString(), currGame);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// A game holds one lightpack. Linking a different effect overwrites the old one, and
        /// linking the same effect again is refused with false. The record is written in either
        /// case.
        /// </summary>
        public virtual bool LinkGameToLightPack(Guid gameGuid, Guid effect)
        {
            try
            {
                LinkedLightPackGames currGame = null;
                if (_linkedLightPackGames.Any(x => x.GameEntryGUID == gameGuid))
                {
                    currGame = _linkedLightPackGames.Single(x => x.GameEntryGUID == gameGuid);
                    if (currGame.LinkedLightPack.Equals(effect))
                    {
                        _logger.Error(string.Format("{0}: Game is already linked to a lightpack {1}.", MethodBase.GetCurrentMethod().Name, effect));
                        return false;
                    }
                    currGame.LinkedLightPack = effect;
                }
                else
                {
                    currGame = new LinkedLightPackGames
                    {
                        GameEntryGUID = gameGuid
                    };
                    currGame.LinkedLightPack = effect;
                    _linkedLightPackGames.Add(currGame);
                }

                return _server.Write(_util.GetLinkedLightPackGamesFilePath(), currGame.GameEntryGUID.ToString(), currGame);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// The profile must already be linked, matched by Equals. It is removed from both
        /// collections. If other profiles remain, the record is rewritten. If it was the last one,
        /// the entry leaves the cache and its record is deleted. For example, a game with one
        /// profile ends with no entry and no file.
        /// </summary>
        public virtual bool UnLinkGameToProfile(Guid gameGuid, Profile profile)
        {
            try
            {
                LinkedGames currGame = null;
                if (_linkedGames.Any(x => x.GameEntryGUID == gameGuid))
                {
                    currGame = _linkedGames.Single(x => x.GameEntryGUID == gameGuid);
                    if (!currGame.LinkedProfiles.Any(x => x.Equals(profile)))
                    {
                        _logger.Error(string.Format("{0}: Game is not linked to a profile {1}.", MethodBase.GetCurrentMethod().Name, profile.ProfileId));
                        return false;
                    }
                    currGame.LinkedProfiles.Remove(profile);
                    // The dictionary key removed is this profile's device Product_ID.
                    currGame.LinkedDeviceProfile.Remove(profile.Device.Product_ID);
                }
                else
                {
                    _logger.Error(string.Format("{0}: Game is not linked to any profile.", MethodBase.GetCurrentMethod().Name));
                    return false;
                }

                if (currGame is null) return false;
                if (currGame.LinkedProfiles.Any())
                    return _server.Write(_util.GetLinkedGamesFilePath(), currGame.GameEntryGUID.ToString(), currGame);

                _linkedGames.Remove(currGame);
                return _server.Delete(_util.GetLinkedGamesFilePath(), currGame.GameEntryGUID.ToString());
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Succeeds only when the game's current lightpack equals effect. The entry is then dropped
        /// from the cache and its record deleted, not rewritten.
        /// </summary>
        public virtual bool UnLinkGameToLightPack(Guid gameGuid, Guid effect)
        {
            try
            {
                LinkedLightPackGames currGame = null;
                if (_linkedLightPackGames.Any(x => x.GameEntryGUID == gameGuid))
                {
                    currGame = _linkedLightPackGames.Single(x => x.GameEntryGUID == gameGuid);
                    if (!currGame.LinkedLightPack.Equals(effect))
                    {
                        _logger.Error(string.Format("{0}: Game is not linked to a lightpack {1}.", MethodBase.GetCurrentMethod().Name, effect));
                        return false;
                    }
                }
                else
                {
                    _logger.Error(string.Format("{0}: Game is not linked to any lightpack.", MethodBase.GetCurrentMethod().Name));
                    return false;
                }
                if (currGame is null) return false;
                _linkedLightPackGames.Remove(currGame);
                return _server.Delete(_util.GetLinkedLightPackGamesFilePath(), currGame.GameEntryGUID.ToString());

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Drops the game's entry, whatever profiles it holds, and deletes its record. The entry is
        /// removed from the cache before Delete, so a false from Delete still leaves it gone from
        /// memory until the next reload.
        /// </summary>
        public virtual bool UnLinkGameToAllProfiles(Guid gameGuid)
        {
            try
            {
                LinkedGames currGame = null;
                if (_linkedGames.Any(x => x.GameEntryGUID == gameGuid))
                {
                    currGame = _linkedGames.Single(x => x.GameEntryGUID == gameGuid);
                    _linkedGames.Remove(currGame);
                }
                else
                {
                    _logger.Error(string.Format("{0}: Game is not linked yet.", MethodBase.GetCurrentMethod().Name));
                    return false;
                }

                if (currGame is null) return false;
                return _server.Delete(_util.GetLinkedGamesFilePath(), currGame.GameEntryGUID.ToString());
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Lightpack counterpart of UnLinkGameToAllProfiles. The entry leaves the cache before the
        /// record is deleted.
        /// </summary>
        public virtual bool UnLinkGameToAllLightPacks(Guid gameGuid)
        {
            try
            {
                LinkedLightPackGames currGame = null;
                if (_linkedLightPackGames.Any(x => x.GameEntryGUID == gameGuid))
                {
                    currGame = _linkedLightPackGames.Single(x => x.GameEntryGUID == gameGuid);
                    _linkedLightPackGames.Remove(currGame);
                }
                else
                {
                    _logger.Error(string.Format("{0}: Game is not linked yet.", MethodBase.GetCurrentMethod().Name));
                    return false;
                }

                if (currGame is null) return false;
                return _server.Delete(_util.GetLinkedLightPackGamesFilePath(), currGame.GameEntryGUID.ToString());
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Returns the live cache, not a copy. Changes made by a caller alter the resolver's state,
        /// and later reloads show through the same reference.
        /// </summary>
        public List<LinkedGames> LinkedGames()
        {
            return this._linkedGames;
        }

        /// <summary>
        /// Live lightpack cache, shared the same way as LinkedGames().
        /// </summary>
        public List<LinkedLightPackGames> LinkedLightPackGames()
        {
            return this._linkedLightPackGames;
        }

        /// <summary>
        /// Setting CustomCoverArt to null and rewriting the record is what restores the default
        /// cover. An unknown GUID returns false, and so does more than one match, because
        /// SingleOrDefault throws and the catch handles it.
        /// </summary>
        public bool SetDefaultCoverArt(Guid gameGUID)
        {
            try
            {
                var game = _linkedGames.SingleOrDefault(x => x.GameEntryGUID.Equals(gameGUID));
                if (game is null)
                {
                    _logger.Error("Game not found");
                    return false;
                }
                game.CustomCoverArt = null;
                return _server.Write(_util.GetLinkedGamesFilePath(),
                    game.GameEntryGUID.ToString(),
                    game);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Stores only a name, not the image. The name is the trimmed DisplayName plus the source
        /// file's extension. For example, " Foo " with "c:/img/a.png" gives "Foo.png". The source
        /// file must exist. An invalid path makes the FileInfo constructor throw, and the catch
        /// returns false.
        /// </summary>
        public bool ChangeCoverArt(GameSignatureInfo gameInfo, string file)
        {
            try
            {
                var game = _linkedGames.SingleOrDefault(x => x.GameEntryGUID.Equals(gameInfo.EntryGUID));
                if (game is null)
                {
                    _logger.Error("Game not found");
                    return false;
                }
                FileInfo fi = new FileInfo(file);
                if (!File.Exists(file))
                {
                    _logger.Error("Image not found");
                    return false;
                }
                game.CustomCoverArt = gameInfo.DisplayName.Trim() + fi.Extension;
                return _server.Write(_util.GetLinkedGamesFilePath(), 
                    game.GameEntryGUID.ToString(),
                    game);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// The old profile is matched by ProfileId, not by Equals. Any mismatch returns false
        /// before anything changes. NewProfile is appended to LinkedProfiles and stored under its
        /// own device key. When more than one entry matches, result holds only the last Write
        /// outcome.
        /// </summary>
        public virtual bool SwitchGameToNewProfile(Guid gameGuid, Guid oldProfileId, Profile NewProfile)
        {
            try
            {
                bool result = true;
                List<LinkedGames> LinkedGames = _linkedGames.Where(x => x.GameEntryGUID.Equals(gameGuid)).ToList();
                if (!LinkedGames.Any())
                {
                    _logger.Error(string.Format("{0}: Game is not linked yet.", MethodBase.GetCurrentMethod().Name));
                    return false;
                }
                foreach (LinkedGames game in LinkedGames)
                {
                    if (!game.LinkedProfiles.Any(x => x.ProfileId.Equals(oldProfileId)))
                    {
                        _logger.Error(string.Format("{0}: Game is not linked to profile {1}.", MethodBase.GetCurrentMethod().Name, oldProfileId));
                        return false;
                    }

                    // Looks up the cached entry that equals game. Single throws if several entries
                    // are equal, and the catch turns that into false.
                    LinkedGames link = _linkedGames.Single(x => x.Equals(game));
                    var oldProfile = link.LinkedProfiles.Single(x => x.ProfileId.Equals(oldProfileId));
                    link.LinkedProfiles.Remove(oldProfile);
                    link.LinkedProfiles.Add(NewProfile);
                    link.LinkedDeviceProfile.Remove(oldProfile.Device.Product_ID);
                    // The indexer adds or overwrites NewProfile's device key. The old profile's
                    // key is removed first.
                    link.LinkedDeviceProfile[NewProfile.Device.Product_ID] = NewProfile;


                    result = _server.Write(_util.GetLinkedGamesFilePath(), link.GameEntryGUID.ToString(), link);
                }

                return result;
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// The game's current lightpack must equal oldLightPackId. It is then replaced with
        /// NewEffect and the record rewritten. As in the profile switch, the result is that of the
        /// last write.
        /// </summary>
        public virtual bool SwitchGameToNewLightPack(Guid gameGuid, Guid oldLightPackId, Guid NewEffect)
        {
            try
            {
                bool result = true;
                List<LinkedLightPackGames> LinkedGames = _linkedLightPackGames.Where(x => x.GameEntryGUID.Equals(gameGuid)).ToList();
                if (!LinkedGames.Any())
                {
                    _logger.Error(string.Format("{0}: Game is not linked yet.", MethodBase.GetCurrentMethod().Name));
                    return false;
                }
                foreach (LinkedLightPackGames game in LinkedGames)
                {
                    if (!game.LinkedLightPack.Equals(oldLightPackId))
                    {
                        _logger.Error(string.Format("{0}: Game is not linked to lightpack {1}.", MethodBase.GetCurrentMethod().Name, oldLightPackId));
                        return false;
                    }

                    LinkedLightPackGames link = _linkedLightPackGames.Single(x => x.Equals(game));
                    link.LinkedLightPack = NewEffect;

                    result = _server.Write(_util.GetLinkedLightPackGamesFilePath(), link.GameEntryGUID.ToString(), link);
                }

                return result;
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Iterates a snapshot from ToList, because entries can be removed from _linkedGames inside
        /// the loop, and changing a List while enumerating it throws. Each game that still has
        /// profiles is rewritten, and one left empty is removed and deleted. result keeps only the
        /// last write or delete outcome, so an earlier failure is overwritten. If no game holds the
        /// profile, it returns true.
        /// </summary>
        public virtual bool UnlinkAllGamesOnDeleteProfile(Profile profile)
        {
            try
            {
                bool result = true;
                foreach (LinkedGames game in _linkedGames.ToList())
                {
                    if (game.LinkedProfiles.Any(x => x.Equals(profile)))
                    {
                        LinkedGames link = _linkedGames.Single(x => x.Equals(game));
                        link.LinkedProfiles.Remove(profile);
                        link.LinkedDeviceProfile.Remove(profile.Device.Product_ID);
                        if (link.LinkedProfiles.Any())
                            result = _server.Write(_util.GetLinkedGamesFilePath(), link.GameEntryGUID.ToString(), link);
                        else
                        {
                            _linkedGames.Remove(game);
                            result = _server.Delete(_util.GetLinkedGamesFilePath(), link.GameEntryGUID.ToString());
                        }
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Removes every game whose lightpack equals effect and deletes its record. It iterates a
        /// snapshot for the same reason as the profile version. With no matches it returns true;
        /// otherwise it returns the outcome of the last Delete.
        /// </summary>
        public virtual bool UnlinkAllGamesOnDeleteLightPack(Guid effect)
        {
            try
            {
                bool result = true;
                foreach (LinkedLightPackGames game in _linkedLightPackGames.ToList())
                {
                    if (game.LinkedLightPack.Equals(effect))
                    {
                        LinkedLightPackGames link = _linkedLightPackGames.Single(x => x.Equals(game));
                        if(!(link is null))
                        {
                            _linkedLightPackGames.Remove(game);
                            result = _server.Delete(_util.GetLinkedLightPackGamesFilePath(), link.GameEntryGUID.ToString());
                        }
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }
        }
    }
}
