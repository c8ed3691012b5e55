/*
 * Links detected games to per-device profiles, light packs and gaming modes, and wraps a
 * game-scanner client for game lists, colors and play time. Once the account reports its settings
 * loaded, a scanner client is created and subscribed. Its start and stop events then update the
 * running-game lists under a shared lock and switch gaming mode on each connected device.
 * SetForegroundWindow moves each linked device to the focused game's profile and light pack, and
 * caches the earlier choice so it can be put back when a window with no link gets focus. Separate
 * stacks of displaced profiles and light packs let the stop paths, reached through UnlinkGame,
 * restore the choice that was active before a game. Most other public methods call the client, log
 * any exception, and return an empty, null, zero or fixed error value.
 */
using Common.Configurator;
using Common.DeviceCallbacks;
using Common.DeviceDetection;
using Common.GlobalAppSettingsLib;
using Common.Internal;
using Common.LightingLib;
using Common.ProfileLib;
using Common.BrisaRia.Accounts;
using Common.Storage;
using Contract.Common;
using Contract.Central;
using Contract.GameManager;
using Contract.GamingModeLib;
using Microsoft.Win32;
using Ixtelin.GameManagerClientLib;
using Ixtelin.GameScannerCommon;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AppName = Ixtelin.GameScannerCommon.Common.AppName;
using GameListType = Ixtelin.GameScannerCommon.Common.GameListType;
using GameScannerErrorCode = Ixtelin.GameScannerCommon.Common.GameScannerErrorCode;

namespace Common.GameManager
{
    /// <summary>
    /// SetForegroundWindow, the account-settings handler and both game event handlers take _lock.
    /// UnlinkGame, the logout handler and the scanner wrappers run without it.
    /// </summary>
    public class GameManager : IGameManager
    {
        private readonly ITextLogger _logger;
        /// <summary>
        /// Assigned only in _account_OnCompletedPreLoadUserSettings and null until then. The
        /// foreground lookups reach it through ?. and get null signatures. The wrapped calls land
        /// in their catch blocks, and the color and cover-art methods throw to their caller.
        /// </summary>
        private IGameManagerClient _gameManagerClient;
        private IAccounts _account;
        private IDataLinkedGamesResolver _gameResolver;
        private IConfiguratorManager _manager;
        private readonly IThreadSafeList<ConnectedDevice> _connnectedDevices;
        private readonly Utility _utility;

        public event OnGameStateChanged GameStartedEvent;
        public event OnGameStateChanged GameStoppedEvent;

        private readonly IProfileCallback _profileCallBack;
        private readonly IRegisterProfileSwitch _profileSwitch;
        /// <summary>
        /// Per product ID, a stack of (owning game GUID, profile that was active before a game
        /// switched it away). Guid.Empty marks a profile that no linked game owned. ProfileSwitch
        /// pushes entries and DoStopGameProfile pops them.
        /// </summary>
        private readonly Dictionary<uint, List<Tuple<Guid, Profile>>> _activeProfiles;

        private readonly ILightPacCallback _lightPackCallback;
        private readonly IRegisterLightPacSwitch _lightPackSwitch;
        private readonly IDataLightingResolver _lightResolver;
        private readonly IGlobalAppSettings _appSettings;

        private readonly IGameModeCallback _gameModeCallback;
        private readonly IEnumerable<IDataFeatureResolver<GamingMode>> _gamingModeResolvers;

        /// <summary>
        /// Maps a game GUID, or Guid.Empty for the pre-game state, to the light pack that was
        /// active before LightPackSwitch replaced it. DoStopGameLightPack drains it from the last
        /// key.
        /// </summary>
        private readonly Dictionary<Guid, Guid> _activeLightPacks;
        /// <summary>
        /// Serializes foreground handling with the game start/stop and account handlers, which read
        /// and write the same lists and caches.
        /// </summary>
        private readonly object _lock;

        /// <summary>
        /// Set once a scanner client exists, so later ACCOUNT notifications do not build another.
        /// The logout handler clears it so the next login creates a fresh client.
        /// </summary>
        private bool _bInitialized;
        /// <summary>
        /// Games currently running. ProcessGameModes, IsGameRunning and both restore loops read it
        /// to decide what is still in play.
        /// </summary>
        private List<Guid> _runningGames;
        /// <summary>
        /// Guards the start/stop handlers against repeated events for one game. A stop is acted on
        /// only after a matching start, and a second start for the same GUID is ignored.
        /// </summary>
        private List<Guid> _processedGames;
        /// <summary>
        /// Lower-cased executable name last handled by SetForegroundWindow. It starts empty, so the
        /// first non-empty name always gets through.
        /// </summary>
        private string _activeForeground;

        /// <summary>
        /// Per product ID, (a foreground switch is in effect, profile to restore). Item1 is true
        /// only between the first foreground switch away from the user's profile and the restore
        /// that follows.
        /// </summary>
        private Dictionary<uint, Tuple<bool, Guid>> _profileStatus;
        /// <summary>
        /// The same pair for lighting, kept once for the whole system rather than per device.
        /// </summary>
        private Tuple<bool, Guid> _lightStatus;

        public GameManager(
            ITextLogger logger,
            IAccounts account,
            IDataLinkedGamesResolver gameResolver,
            IConfiguratorManager manager,
            IThreadSafeList<ConnectedDevice> connnectedDevices,
            IProfileCallback profileCallBack,
            IRegisterProfileSwitch profileSwitch,
            ILightPacCallback lightPackCallback,
            IRegisterLightPacSwitch lightPackSwitch,
            IEnumerable<IDataLightingResolver> dataLightingResolvers,
            Utility utility,
            IGlobalAppSettings appSettings,
            IGameModeCallback gameModeCallback,
            IEnumerable<IDataFeatureResolver<GamingMode>> gamingModeResolvers)
        {
            _logger = logger;
            _account = account;
            _gameResolver = gameResolver;
            _manager = manager;
            _connnectedDevices = connnectedDevices;
            _utility = utility;

            _runningGames = new List<Guid>();
            _processedGames = new List<Guid>();

            _profileCallBack = profileCallBack;
            _profileSwitch = profileSwitch;
            _activeProfiles = new Dictionary<uint, List<Tuple<Guid, Profile>>>();

            _lightPackCallback = lightPackCallback;
            _lightPackSwitch = lightPackSwitch;
            // Only the resolver whose Id equals LightingID.ADVANCEDEFFECT is kept. If none
            // matches, this stays null.
            _lightResolver = dataLightingResolvers.FirstOrDefault(resolver => resolver.Id == (long)LightingID.ADVANCEDEFFECT);
            _appSettings = appSettings;

            _gameModeCallback = gameModeCallback;
            _gamingModeResolvers = gamingModeResolvers;

            _activeLightPacks = new Dictionary<Guid, Guid>();
            _activeForeground = string.Empty;
            _profileStatus = new Dictionary<uint, Tuple<bool, Guid>>();
            _lightStatus = new Tuple<bool, Guid>(false, Guid.Empty);
            _lock = new object();

            // No scanner client exists until this handler sees an ACCOUNT settings notification.
            // Logout only detaches the client's events.
            _account.OnCompletedPreLoadUserSettings += _account_OnCompletedPreLoadUserSettings;
            _account.LogoutComplete += _account_LogoutComplete;
        }

        public void SetForegroundWindow(string exe)
        {
            // A null or empty name returns before the lock and leaves _activeForeground unchanged.
            if (string.IsNullOrEmpty(exe))
            {
                return;
            }

            // If not logged in, return from here.
            if (_account?.IsLoggedInUser(false) == false)
            {
                return;
            }

            // The login check compares with == false, so a null _account does not stop the call.
            // The lock keeps this from interleaving with game events that touch the same caches.
            lock (_lock)
            {
                // Lower-casing here pairs with the ToLower applied to each signature's launch file
                // name, so "Game.EXE" and "game.exe" count as the same window. Focus coming back
                // to the current window returns without querying anything.
                exe = exe.ToLower();
                if (_activeForeground.Equals(exe))
                {
                    return;
                }
                // The name is recorded before the switches run. If they throw, the same executable
                // is not retried until some other window has taken focus.
                _activeForeground = exe;

                try
                {
                    // Profiles are handled before lighting, and both share one try. An exception
                    // in the profile step therefore skips the lighting step for this focus change.
                    DoForegroundProfile(exe);
                    DoForegroundLight(exe);
                }
                catch (Exception ex)
                {
                    _logger.Error($"SetForegroundWindow: {ex.Message}");
                }
            }
        }

        private void DoForegroundProfile(string exe)
        {
            // Only the first linked game whose launch file name matches is used. A link whose
            // signature cannot be resolved logs an error, and the loop moves on to the next link.
            List<LinkedGames> linkedGames = _gameResolver?.LinkedGames();
            if (linkedGames != null)
            {
                LinkedGames mappedGames = null;
                foreach (LinkedGames game in linkedGames)
                {
                    GameSignature gameSig = _gameManagerClient?.GetGameSignature(game.GameEntryGUID);
                    if (gameSig != null)
                    {
                        // Path.GetFileName drops the directory, so matching is by executable name
                        // alone: C:\Games\X\x.exe matches a foreground name of "x.exe".
                        if (!Path.GetFileName(gameSig.LaunchExe).ToLower().Equals(exe))
                        {
                            continue;
                        }

                        mappedGames = game;
                        break;
                    }

                    _logger.Error("DoForegroundProfile: gameSig is null.");
                }

                if (mappedGames != null)
                {
                    // Each product ID in the link switches only a connected device with that ID.
                    // SingleOrDefault throws InvalidOperationException if two connected devices
                    // report the same ID, and SetForegroundWindow's catch logs it.
                    foreach (KeyValuePair<uint, Profile> deviceProfiles in mappedGames.LinkedDeviceProfile)
                    {
                        ConnectedDevice detectedDevice = _connnectedDevices.List.SingleOrDefault(x => x.Device.Product_ID.Equals(deviceProfiles.Key));
                        if (detectedDevice != null)
                        {
                            DoForegroundProfileSwitch(detectedDevice.Device, deviceProfiles.Value.ProfileId, false);
                        }
                    }
                }
                else
                {
                    // No linked game has focus, so each device with a cache entry is handed its
                    // cached profile with defaultProfile true. When Item2 is Guid.Empty (nothing
                    // cached), the call stops at DoForegroundProfileSwitch's first check and logs
                    // there.
                    foreach (ConnectedDevice device in _connnectedDevices.List)
                    {
                        if (_profileStatus.ContainsKey(device.Device.Product_ID))
                        {
                            DoForegroundProfileSwitch(device.Device, _profileStatus[device.Device.Product_ID].Item2, true);
                        }
                    }
                }
            }
            else
            {
                _logger.Error("DoForegroundProfile: linkedGames is null.");
            }
        }

        /// <summary>
        /// Foreground switch for one device with restore caching. Example for one device: the user
        /// has profile A, game X is linked to B and game Y to C. Focusing X switches to B and
        /// caches (true, A). Focusing Y switches to C and keeps (true, A). Focusing any unlinked
        /// window switches back to A and resets the entry to (false, Empty).
        /// </summary>
        private void DoForegroundProfileSwitch(Device device, Guid profile, bool defaultProfile)
        {
            if ((device == null) || (profile == Guid.Empty))
            {
                _logger.Error("DoForegroundProfileSwitch: device or profile guid is null");
                return;
            }

            // Creating the entry first lets both branches below index _profileStatus without
            // further checks.
            if (!_profileStatus.ContainsKey(device.Product_ID))
            {
                _profileStatus.Add(device.Product_ID, new Tuple<bool, Guid>(false, Guid.Empty));
            }

            // If all games are closed, switch it to whatever profile user selected originally
            if (defaultProfile)
            {
                // A restore happens only while a switch is in effect. Otherwise the user's current
                // profile is left alone.
                if (_profileStatus[device.Product_ID].Item1)
                {
                    _profileCallBack?.ProfileSwitch(device.Handle, profile);
                    _profileStatus[device.Product_ID] = new Tuple<bool, Guid>(false, Guid.Empty);
                }
                return;
            }

            // Reads the device's current profile through the configurator. A reported Error leaves
            // currentProfile null, and then no switch happens.
            ProfileLib.GetActiveProfileCommand command = new ProfileLib.GetActiveProfileCommand(_logger, device);
            _manager?.ExecuteCommand(command);
            Profile currentProfile = null;

            if (string.IsNullOrEmpty(command.Error))
            {
                currentProfile = command.Result;
            }
            else
            {
                _logger.Error("DoForegroundProfileSwitch: ProfileSwitchCommand No Active profile found.");
            }

            if (currentProfile != null)
            {
                // Nothing happens when the game's profile is already active, and the cache is left
                // as it was.
                if (!currentProfile.ProfileId.Equals(profile))
                {
                    _profileCallBack?.ProfileSwitch(device.Handle, profile);

                    // Cache off the current profile, so we can switch back on close.
                    if (!_profileStatus[device.Product_ID].Item1)
                    {
                        // Only the first switch records a profile. Moving from X (profile B) to Y
                        // (profile C) keeps the original A as the restore target rather than B.
                        _profileStatus[device.Product_ID] = new Tuple<bool, Guid>(true, currentProfile.ProfileId);
                    }
                }
            }
        }

        private void DoForegroundLight(string exe)
        {
            // Only an explicit false disables this step, so a null settings object lets lighting
            // continue. Disabling also drops any cached restore pack, so a pack cached earlier is
            // not applied after lighting is turned back on.
            if (_appSettings?.GlobalSetting?.IsChromaStudioEnabled == false)
            {
                _logger.Debug("DoForegroundLight: IsChromaStudioEnabled is disabled.");
                _lightStatus = new Tuple<bool, Guid>(false, Guid.Empty);
                return;
            }

            // Matching works as in DoForegroundProfile: the first link whose launch file name
            // equals exe wins, and null signatures are logged and skipped.
            List<LinkedLightPackGames> linkedPacks = _gameResolver?.LinkedLightPackGames();
            if (linkedPacks != null)
            {
                LinkedLightPackGames mappedGames = null;
                foreach (LinkedLightPackGames game in linkedPacks)
                {
                    GameSignature gameSig = _gameManagerClient?.GetGameSignature(game.GameEntryGUID);
                    if (gameSig != null)
                    {
                        if (!Path.GetFileName(gameSig.LaunchExe).ToLower().Equals(exe))
                        {
                            continue;
                        }

                        mappedGames = game;
                        break;
                    }

                    _logger.Error("DoForegroundLight: gameSig is null.");
                }

                if (mappedGames != null)
                {
                    DoForegroundLightSwitch(mappedGames.LinkedLightPack, false);
                }
                else if (_lightStatus.Item1.Equals(true))
                {
                    DoForegroundLightSwitch(_lightStatus.Item2, true);
                }
            }
            else
            {
                _logger.Error("DoForegroundLight: linkedPacks is null.");
            }
        }

        private void DoForegroundLightSwitch(Guid guid, bool defaultLighting)
        {
            // Guid.Empty never reaches the callback, which covers a restore with nothing cached
            // and a link with no pack.
            if (guid == Guid.Empty)
            {
                return;
            }

            if (defaultLighting)
            {
                // Restoring clears the cache so the next linked game records the pack active at
                // that point.
                if (_lightStatus.Item1)
                {
                    _lightPackCallback?.LightPacSwitch(guid);
                    _lightStatus = new Tuple<bool, Guid>(false, Guid.Empty);
                }
            }
            else
            {
                // A null _lightResolver gives the same warning-and-return as a missing active
                // effect, so there is no switch and no change to the cache.
                var currentActiveLightPac = _lightResolver?.GetActiveLightPac();
                if (currentActiveLightPac == null)
                {
                    _logger.Warn($"{nameof(DoForegroundLightSwitch)}: Active effect is null");
                    return;
                }

                if (guid.Equals(currentActiveLightPac.Guid))
                {
                    _logger.Debug($"{nameof(DoForegroundLightSwitch)}: active lightpack same as linked lightpack");
                    return;
                }

                _lightPackCallback?.LightPacSwitch(guid);

                // Like the profile cache, only the first switch away stores the pack, so moving
                // between linked games keeps the user's original pack as the restore target.
                if (!_lightStatus.Item1)
                {
                    _lightStatus = new Tuple<bool, Guid>(true, currentActiveLightPac.Guid);
                }
            }
        }

        /// <summary>
        /// Runs under _lock and acts only on UserSettingsChangedEnum.ACCOUNT. It creates the
        /// scanner client at most once per login.
        /// </summary>
        private void _account_OnCompletedPreLoadUserSettings(Contract.Central.UserSettingsChangedEnum status)
        {
            lock (_lock)
            {
                if (status != UserSettingsChangedEnum.ACCOUNT)
                {
                    return;
                }

                try
                {
                    if (!_bInitialized)
                    {
                        // The client is created for the current user's Id. If the factory returns
                        // null, _bInitialized stays false and the next ACCOUNT notification tries
                        // again.
                        IGameManagerClient newClient = new GameManagerClientFactory().CreateGameManagerClient(AppName.RZSYNCTRAY, _account.GetIxtelinUser().Id, true);
                        if (newClient != null)
                        {
                            _gameManagerClient = newClient;
                            // Handlers are attached before connecting, so events raised as soon as
                            // the service connects are not missed.
                            _gameManagerClient.GameStartedEvent += _gameManagerClient_GameStartedEvent;
                            _gameManagerClient.GameStoppedEvent += _gameManagerClient_GameStoppedEvent;

                            // Scanning starts only after a successful connection, but
                            // _bInitialized is set either way. A failed connection is therefore
                            // not retried until logout clears the flag.
                            if (_gameManagerClient.ConnectToService())
                            {
                                StartScan();
                            }

                            _bInitialized = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error($"GameManager Exception: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Runs without _lock. Detaching both handlers stops the old client from feeding events,
        /// and clearing the flag lets the next ACCOUNT notification build a new one. The field
        /// still refers to the old client until then.
        /// </summary>
        private void _account_LogoutComplete(LogoutAccountsEventArgs args)
        {
            if (_gameManagerClient != null)
            {
                _gameManagerClient.GameStartedEvent -= _gameManagerClient_GameStartedEvent;
                _gameManagerClient.GameStoppedEvent -= _gameManagerClient_GameStoppedEvent;
                _bInitialized = false;
            }
        }

        /// <summary>
        /// Records a newly started game and switches gaming mode. A null signature or an empty
        /// EntryGUID is ignored.
        /// </summary>
        private void _gameManagerClient_GameStartedEvent(object sender, GameSignatureEventArgs e)
        {
            lock (_lock)
            {
                if ((e.GameSignature == null) || (e.GameSignature.EntryGUID == Guid.Empty))
                {
                    return;
                }

                Guid gameGuid = e.GameSignature.EntryGUID;

                // Duplicate start notifications for the same GUID return here, so subscribers and
                // gaming-mode callbacks fire once per start.
                if (_processedGames.Contains(gameGuid))
                {
                    _logger.Info($"_gameManagerClient_GameStartedEvent: Game {gameGuid} already in the collection. Skip processing.");
                    return;
                }

                _processedGames.Add(gameGuid);

                if ((_runningGames?.Contains(gameGuid)) == false)
                {
                    _logger.Info($"Game {gameGuid} added to running games.");
                    _runningGames?.Add(gameGuid);
                }

                // GameStartedEvent is raised inside the lock, before gaming-mode handling, so
                // subscribers run while _lock is held.
                GameStartedEvent?.Invoke();
                ProcessGameModes(true);
            }
        }

        /// <summary>
        /// Mirrors the start handler. A stop is processed only for a GUID recorded by a start, and
        /// it removes that GUID from both lists.
        /// </summary>
        private void _gameManagerClient_GameStoppedEvent(object sender, GameSignatureEventArgs e)
        {
            lock (_lock)
            {
                if ((e.GameSignature == null) || (e.GameSignature.EntryGUID == Guid.Empty))
                {
                    return;
                }

                Guid gameGuid = e.GameSignature.EntryGUID;
                if (!_processedGames.Contains(gameGuid))
                {
                    _logger.Info($"_gameManagerClient_GameStoppedEvent: Game {gameGuid} not in the collection. Skip processing.");
                    return;
                }
                _processedGames.Remove(gameGuid);

                if ((_runningGames?.Contains(gameGuid)) ?? false)
                {
                    _runningGames?.Remove(gameGuid);
                    _logger.Info($"Game {gameGuid} removed from running games.");
                }

                // GameStoppedEvent fires on every processed stop, even while other games keep
                // running. Only gaming mode waits for the last game to stop.
                GameStoppedEvent?.Invoke();
                ProcessGameModes(false);
            }
        }

        /// <summary>
        /// On start it proceeds whenever at least one game is running, so every new game repeats
        /// the callback with true. On stop it proceeds only once no game is left. Example: A and B
        /// start (two calls with true), A stops (skipped, one game still running), B stops (one
        /// call with false).
        /// </summary>
        private void ProcessGameModes(bool bGameStart)
        {
            if ((bGameStart && _runningGames?.Count <= 0) || (!bGameStart && _runningGames?.Count > 0))
            {
                return;
            }

            foreach (ConnectedDevice device in _connnectedDevices.List)
            {
                // A resolver whose Id equals the device's product ID is preferred. Otherwise the
                // one registered under BuiltInData.EventData.Key_Base is used, and a device with
                // neither is skipped.
                IDataFeatureResolver<GamingMode> resolver = _gamingModeResolvers.FirstOrDefault(x => x.Id == device.Device.Product_ID) ??
                                                            _gamingModeResolvers.FirstOrDefault(x => x.Id == (int)BuiltInData.EventData.Key_Base);

                if (resolver != null)
                {
                    GamingMode gamingMode = new GamingMode
                    {
                        Device = device.Device
                    };

                    // Get fills gamingMode through ref. The callback fires only when the device's
                    // setting is GameLaunched, so devices with other settings keep their state.
                    if (resolver.Get(ref gamingMode))
                    {
                        if (gamingMode.State == GamingModeState.GameLaunched)
                        {
                            _gameModeCallback?.GameModeStateChange(device.Device.Handle, bGameStart);
                        }
                    }
                    else
                    {
                        _logger.Error("ProcessGameModes: Failed to get active gaming mode setting");
                    }
                }
            }
        }

        /// <summary>
        /// For each connected device linked to the game, ProfileSwitch with bStart true pushes the
        /// device's current profile onto _activeProfiles and then switches to the game's profile.
        /// SingleOrDefault throws InvalidOperationException if two links share the game GUID.
        /// </summary>
        private void DoStartGameProfile(Guid gameGuid)
        {
            LinkedGames linkedGame = _gameResolver.LinkedGames().SingleOrDefault(x => x.GameEntryGUID.Equals(gameGuid));

            if (linkedGame != null)
            {
                foreach (KeyValuePair<uint, Profile> deviceProfiles in linkedGame.LinkedDeviceProfile)
                {
                    ConnectedDevice detectedDevice = _connnectedDevices.List.SingleOrDefault(x => x.Device.Product_ID.Equals(deviceProfiles.Key));

                    if (detectedDevice != null)
                    {
                        ProfileSwitch(detectedDevice.Device, deviceProfiles.Value, true);
                    }
                }
            }
        }

        /// <summary>
        /// The disabled branch empties the stack, so no pre-game pack is restored later. Otherwise
        /// the game's linked pack goes through LightPackSwitch with bStart true, which records the
        /// pack being replaced.
        /// </summary>
        private void DoStartGameLightPack(Guid gameGuid)
        {
            if (_appSettings?.GlobalSetting?.IsChromaStudioEnabled == false)
            {
                _logger.Debug("DoStartGameLightPack: Advanced Effects disabled. Clearing list.");
                _activeLightPacks.Clear();
                return;
            }

            //Linked Game GUID should be one of the GUID for linked light pack
            LinkedLightPackGames linkedGame = _gameResolver.LinkedLightPackGames().SingleOrDefault(x => x.GameEntryGUID.Equals(gameGuid));

            if (linkedGame != null)
            {
                //do switch
                LightPackSwitch(linkedGame.LinkedLightPack, true);
            }
            else
            {
                _logger.Debug($"DoStartGameLightPack: No Chroma Effect associated with gameGuid: {gameGuid}.");
            }
        }

        /// <summary>
        /// Pops a device's stack until it finds a profile to restore. Traces: [(Empty,A)] pops and
        /// restores A. [(Empty,A),(X,B),(Z,C)] with X running and Z not pops (Z,C), sees X still
        /// running among the rest, then pops (X,B) and restores B. [(Empty,A),(X,B)] with X not
        /// running pops (X,B), finds no running owner left (Empty is never running), and stops with
        /// A still stacked and nothing restored.
        /// </summary>
        private void DoStopGameProfile(Guid gameGuid)
        {
            LinkedGames linkedGame = _gameResolver.LinkedGames().SingleOrDefault(x => x.GameEntryGUID.Equals(gameGuid));

            if (linkedGame != null)
            {
                foreach (KeyValuePair<uint, Profile> deviceProfiles in linkedGame.LinkedDeviceProfile)
                {
                    ConnectedDevice detectedDevice = _connnectedDevices.List.SingleOrDefault(x => x.Device.Product_ID.Equals(deviceProfiles.Key));

                    if ((detectedDevice != null) &&
                        _activeProfiles.ContainsKey(detectedDevice.Device.Product_ID) &&
                        (_activeProfiles[detectedDevice.Device.Product_ID].Count > 0))
                    {
                        Profile previousProfile = null;
                        while (_activeProfiles[detectedDevice.Device.Product_ID].Count > 0)
                        {
                            int lastIndex = _activeProfiles[detectedDevice.Device.Product_ID].Count - 1; //getting the last index
                            var lastItem = _activeProfiles[detectedDevice.Device.Product_ID][lastIndex];  //get value before removing it from list
                            _activeProfiles[detectedDevice.Device.Product_ID].RemoveAt(lastIndex);        //remove it from list

                            var lastGameUsedProfile = lastItem.Item1;

                            if (lastGameUsedProfile.Equals(Guid.Empty))
                            {
                                // An entry with no owning game is the pre-game profile, so the
                                // loop stops here and restores it.
                                previousProfile = lastItem.Item2.Clone();
                                break;
                            }

                            // The popped profile belongs to a game that is still running, so that
                            // game's profile wins.
                            if (_runningGames.Any(x => x.Equals(lastItem.Item1)))
                            {
                                previousProfile = lastItem.Item2.Clone();
                                break;
                            }

                            // Draining continues only while some remaining entry belongs to a
                            // running game. Otherwise the loop exits without choosing a profile.
                            bool isExist = false;

                            foreach (Tuple<Guid, Profile> profiles in _activeProfiles[detectedDevice.Device.Product_ID])
                            {
                                if (_runningGames.Any(x => x.Equals(profiles.Item1)))
                                {
                                    isExist = true;
                                }
                            }

                            if (!isExist)
                            {
                                break;
                            }
                        }

                        if (previousProfile != null)
                        {
                            // bStart false means the restore pushes nothing back onto the stack.
                            ProfileSwitch(detectedDevice.Device, previousProfile, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when the GUID has a light-pack link. It drains _activeLightPacks from its last
        /// key by the same rules as DoStopGameProfile: a Guid.Empty key or a running owner gives
        /// the pack to restore, and otherwise draining goes on only while some remaining key is a
        /// running game.
        /// </summary>
        private void DoStopGameLightPack(Guid guid)
        {
            if (_appSettings?.GlobalSetting?.IsChromaStudioEnabled == false)
            {
                _logger.Debug("DoStopGameLightPack: Advanced Effects disabled. Clearing list.");
                _activeLightPacks.Clear();
                return;
            }

            //Linked Game GUID should be one of the GUID for linked light pack
            if (_gameResolver.LinkedLightPackGames().SingleOrDefault(x => x.GameEntryGUID.Equals(guid)) != null)
            {
                Guid previousGuid = Guid.Empty;

                while (_activeLightPacks.Count > 0)
                {
                    Guid lastGuid = _activeLightPacks.Keys.Last();

                    if (_activeLightPacks.ContainsKey(lastGuid))
                    {
                        Guid lightGuid = _activeLightPacks[lastGuid];
                        _activeLightPacks.Remove(lastGuid);

                        if (lastGuid.Equals(Guid.Empty))
                        {
                            previousGuid = lightGuid;
                            break;
                        }

                        if (_runningGames.Any(x => x.Equals(lastGuid)))
                        {
                            previousGuid = lightGuid;
                            break;
                        }

                        bool isRunning = false;

                        //Find another running game
                        foreach (KeyValuePair<Guid, Guid> games in _activeLightPacks)
                        {
                            if (_runningGames.Any(x => x.Equals(games.Key)))
                            {
                                isRunning = true;
                            }
                        }

                        if (!isRunning)
                        {
                            break;
                        }
                    }
                }

                // The restore passes bStart false, so nothing new is recorded while switching
                // back.
                if (previousGuid != Guid.Empty)
                {
                    LightPackSwitch(previousGuid, false);
                }
            }
        }

        /// <summary>
        /// Switches a device to the given profile when it is not already active. With bStart true
        /// it first pushes the profile being replaced onto _activeProfiles for a later restore.
        /// </summary>
        private void ProfileSwitch(Device device, Profile profile, bool bStart)
        {
            if ((device == null) || (profile == null))
            {
                return;
            }

            // Binds the target profile to the device. This sets Device on the Profile object the
            // caller passed in.
            profile.Device = device;

            GetActiveProfileCommand command = new GetActiveProfileCommand(_logger, device);
            _manager.ExecuteCommand(command);
            Profile activeProfile = null;

            if (string.IsNullOrEmpty(command.Error))
            {
                activeProfile = command.Result;
            }
            else
            {
                _logger.Error("ProfileSwitchCommand No Active profile found");
            }

            if (activeProfile != null)
            {
                if (!activeProfile.ProfileId.Equals(profile.ProfileId))
                {
                    if (bStart)
                    {
                        // The owner is the first linked game whose LinkedProfiles contains the
                        // active profile ID. With no owner, the entry is keyed Guid.Empty, which
                        // DoStopGameProfile reads as the pre-game profile.
                        var gameGuid = _gameResolver?.LinkedGames().FirstOrDefault(x => x.LinkedProfiles.Any(y => y.ProfileId == activeProfile.ProfileId))?.GameEntryGUID;

                        if (_activeProfiles.ContainsKey(device.Product_ID))
                        {
                            // A profile ID already on the stack is not pushed again, so each
                            // displaced profile appears at most once per device.
                            if (!_activeProfiles[device.Product_ID].Any(x => x.Item2.ProfileId.Equals(activeProfile.ProfileId)))
                            {
                                _activeProfiles[device.Product_ID].Add(new Tuple<Guid, Profile>(gameGuid ?? Guid.Empty, activeProfile));
                            }
                        }
                        else
                        {
                            _activeProfiles.Add(device.Product_ID, new List<Tuple<Guid, Profile>>());
                            _activeProfiles[device.Product_ID].Add(new Tuple<Guid, Profile>(gameGuid ?? Guid.Empty, activeProfile));
                        }
                    }

                    // The switch happens for both start and restore, and only when the target
                    // differs from the active profile.
                    _profileCallBack?.ProfileSwitch(device.Handle, profile.ProfileId);
                }
            }
        }

        /// <summary>
        /// Proceeds only when _utility.IsValid accepts the GUID's string form. It does nothing if
        /// there is no active effect or if the target pack is already active.
        /// </summary>
        private void LightPackSwitch(Guid guid, bool bStart)
        {
            if (_utility.IsValid(guid.ToString()))
            {
                var activeEffect = _lightResolver.GetActiveLightPac();
                if (activeEffect == null)
                {
                    _logger.Warn($"{nameof(LightPackSwitch)}: Active effect is null");
                    return;
                }

                if (guid.Equals(activeEffect.Guid))
                {
                    _logger.Debug($"{nameof(LightPackSwitch)}: active lightpack same as linked lightpack");
                    return;
                }

                // Keep track of previous light pack
                if (bStart)
                {
                    LinkedLightPackGames linkedGames = _gameResolver?.LinkedLightPackGames().FirstOrDefault(x => x.LinkedLightPack.Equals(activeEffect.Guid));

                    // An effect is keyed by its game only when more than one game is running
                    // and the effect is linked to a game. Otherwise it goes under Guid.Empty,
                    // which DoStopGameLightPack reads as the pre-game effect. A key that is
                    // already present is not added again.
                    Guid packKey = ((_runningGames.Count > 1) && (linkedGames != null)) ? linkedGames.GameEntryGUID : Guid.Empty;

                    // Both the key and the stored pack are checked. With one game running, every
                    // push uses Guid.Empty and only the first is kept, so the pre-game pack is not
                    // overwritten by later switches.
                    if (_activeLightPacks.ContainsKey(packKey) || _activeLightPacks.Any(x => x.Value.Equals(activeEffect.Guid)))
                    {
                        _logger.Debug($"{nameof(LightPackSwitch)}: {activeEffect.Guid} already exists in the collection.");
                    }
                    else
                    {
                        _activeLightPacks.Add(packKey, activeEffect.Guid);
                        _logger.Debug($"{nameof(LightPackSwitch)}: {activeEffect.Guid} added in the collection.");
                    }
                }

                // The switch runs whether or not the displaced pack was recorded.
                _lightPackCallback.LightPacSwitch(guid);
            }
        }

        /// <summary>
        /// Each entry goes through GetGameSignatureInfo, which returns null on failure, so the
        /// result can contain null entries. A null client or list lands in the catch and returns
        /// what was collected.
        /// </summary>
        public IList<GameSignatureInfo> GetLocalGameList()
        {
            IList<GameSignatureInfo> gameInfo = new List<GameSignatureInfo>();

            try
            {
                List<GameSignature> list = _gameManagerClient.GetLocalGameList();

                if (list.Any())
                {
                    foreach (GameSignature signature in list)
                    {
                        gameInfo.Add(GetGameSignatureInfo(signature.EntryGUID));
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {ex.Message}");
            }

            return gameInfo;
        }

        /// <summary>
        /// True only for GameScanner_OK. Any other code or an exception gives false.
        /// </summary>
        public bool StartScan()
        {
            try
            {
                _logger.Info("Calling StartScan");
                GameScannerErrorCode error = _gameManagerClient.StartScan();
                _logger.Info("Returned status - {0}", error);

                return error == GameScannerErrorCode.GameScanner_OK;
            }
            catch (Exception ex)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {ex.Message}");
            }

            return false;
        }

        /// <summary>
        /// GameScanner_NOT_RUNNING also counts as success, so stopping an idle scanner reports
        /// true.
        /// </summary>
        public bool StopScan()
        {
            try
            {
                _logger.Info("Calling StopScan");
                GameScannerErrorCode error = _gameManagerClient.StopScan();
                _logger.Info("Returned status - {0}", error);

                return error == GameScannerErrorCode.GameScanner_OK || error == GameScannerErrorCode.GameScanner_NOT_RUNNING;
            }
            catch (Exception ex)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {ex.Message}");
            }

            return false;
        }

        /// <summary>
        /// An exception is reported as CLEAR_LIST_NOT_SUPPORTED, the same code used by
        /// ClearUserGameList and AddGameToUserGameList on failure.
        /// </summary>
        public GameScannerErrorCodeEnum ClearLocalGameList()
        {
            try
            {
                GameScannerErrorCodeEnum error = _gameManagerClient.ClearLocalGameList();
                _logger.Info($"Clearing Local Game List: {error}");
                return error;
            }
            catch (Exception ex)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {ex.Message}");
            }

            return GameScannerErrorCodeEnum.CLEAR_LIST_NOT_SUPPORTED;
        }

        /// <summary>
        /// The extension test is case-sensitive: "x.url" goes to the Steam URL call, while "x.URL"
        /// or an executable goes through a manual signature. A manual signature has unknown source,
        /// USER_MANUAL detection and overlay off.
        /// </summary>
        public GameScannerErrorCodeEnum AddGameToUserGameList(string filePath)
        {
            try
            {
                GameScannerErrorCodeEnum error;

                string sourceExtension = System.IO.Path.GetExtension(filePath);
                if(!String.IsNullOrEmpty(sourceExtension) && sourceExtension.EndsWith(".url"))
                {
                    error = _gameManagerClient.AddSteamUrlToUserGameList(filePath);
                    _logger.Info($"Adding Game to User Game List Status: {error}");
                }
                else
                {
                    GameSignature gameSignature = new GameSignature();
                    gameSignature.LaunchExe = filePath;
                    gameSignature.SourceEx = GameSignature.GameSourceEx.Unknown;
                    gameSignature.DetectingMethod = GameSignature.DetectMethod.USER_MANUAL;
                    gameSignature.OverlayEnabled = false;
                    error = _gameManagerClient.AddGameToUserGameList(gameSignature);
                    _logger.Info($"Adding Game to User Game List Status: {error}");
                }

                return error;
            }
            catch (Exception ex)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {ex.Message}");
            }

            return GameScannerErrorCodeEnum.CLEAR_LIST_NOT_SUPPORTED;
        }

        /// <summary>
        /// The XML path is fetched only for the log line. The list is built as in GetLocalGameList,
        /// so it can contain null entries.
        /// </summary>
        public IList<GameSignatureInfo> GetUserGameList()
        {
            IList<GameSignatureInfo> gameInfo = new List<GameSignatureInfo>();

            try
            {
                string path = _gameManagerClient.GetXmlFilename(GameListType.USER_GAME_LIST, true);
                _logger.Info($"GetUserGameList Path: {path}");

                List<GameSignature> list = _gameManagerClient.GetUserGameList();

                if (list.Any())
                {
                    foreach (GameSignature signature in list)
                    {
                        gameInfo.Add(GetGameSignatureInfo(signature.EntryGUID));
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {ex.Message}");
            }

            return gameInfo;
        }

        public GameScannerErrorCodeEnum ClearUserGameList()
        {
            try
            {
                GameScannerErrorCodeEnum error = _gameManagerClient.ClearUserGameList();
                _logger.Info($"Clearing User Game List: {error}");
                return error;
            }
            catch (Exception ex)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {ex.Message}");
            }

            return GameScannerErrorCodeEnum.CLEAR_LIST_NOT_SUPPORTED;
        }

        /// <summary>
        /// EmitMapper maps the info back to a GameSignature for the client call. Any failure
        /// returns 0, which looks the same as no play time.
        /// </summary>
        public int GetTotalPlayedTime(GameSignatureInfo gameInfo)
        {
            GameSignature gameSig = null;

            try
            {
                gameSig = EmitMapper.ObjectMapperManager.DefaultInstance.GetMapper<GameSignatureInfo, GameSignature>().Map(gameInfo);
                return _gameManagerClient.GetTotalPlayedTime(new GameInfo(gameSig));
            }
            catch (Exception ex)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {ex.Message}");
                return 0;
            }
        }

        /// <summary>
        /// Maps the client's signature to GameSignatureInfo, then adds its color and last
        /// interaction time through separate client calls. Any exception returns null, which the
        /// list builders handle differently.
        /// </summary>
        public GameSignatureInfo GetGameSignatureInfo(Guid gameId)
        {
            try
            {
                GameSignature gameSig = _gameManagerClient.GetGameSignature(gameId);
                GameSignatureInfo gamesigInfo = EmitMapper.ObjectMapperManager.DefaultInstance.GetMapper<GameSignature, GameSignatureInfo>().Map(gameSig);
                gamesigInfo.Color = _gameManagerClient.GetGameColor(new GameInfo(gameSig));
                gamesigInfo.LastInteractTime = _gameManagerClient.GetUserLastInteractTime(new GameInfo(gameSig));
                return gamesigInfo;
            }
            catch (Exception ex)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Scans the machine-wide Uninstall key in both the 64-bit and 32-bit registry views and
        /// keeps entries whose icon path names an existing executable. The combined list is sorted
        /// by DisplayName.
        /// </summary>
        public IList<GameSignatureInfo> GetAllExecutables()
        {
            IList<GameSignatureInfo> gameInfoList = new List<GameSignatureInfo>();
            string registryKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

            try
            {
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(registryKey))
                {
                    foreach (string subkey_name in key.GetSubKeyNames())
                    {
                        using (RegistryKey subkey = key.OpenSubKey(subkey_name))
                        {
                            // Requires a DisplayName and a DisplayIcon that contains ".exe"
                            // anywhere, ignoring case.
                            if (subkey.GetValue("DisplayIcon") != null &&
                                subkey.GetValue("DisplayIcon").ToString().IndexOf(".exe", StringComparison.OrdinalIgnoreCase) != -1 &&
                                subkey.GetValue("DisplayName") != null)
                            {
                                string exePath = Convert.ToString(subkey.GetValue("DisplayIcon")).Split(',')[0]; // Trim value name and index in exe path. e.g.: C:\Windows\Notepad.exe, 0 => C:\Windows\Notepad.exe
                                // Only executables present on disk are listed, and each costs a
                                // client call for its default color.
                                if (System.IO.File.Exists(exePath))
                                {
                                    gameInfoList.Add(new GameSignatureInfo
                                    {
                                        LaunchExe = exePath,
                                        DisplayName = subkey.GetValue("DisplayName").ToString(),
                                        Color = GetGameColorFromExe(exePath)
                                    });
                                }
                            }
                        }
                    }
                }

                // The same filter runs over the 32-bit view, so entries from both registry views
                // end up in one list.
                RegistryKey key32Bit = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                registryKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
                using (RegistryKey key = key32Bit.OpenSubKey(registryKey))
                {
                    foreach (string subkey_name in key.GetSubKeyNames())
                    {
                        using (RegistryKey subkey = key.OpenSubKey(subkey_name))
                        {
                            if (subkey.GetValue("DisplayIcon") != null &&
                                subkey.GetValue("DisplayIcon").ToString().IndexOf(".exe", StringComparison.OrdinalIgnoreCase) != -1 &&
                                subkey.GetValue("DisplayName") != null)
                            {
                                string exePath = Convert.ToString(subkey.GetValue("DisplayIcon")).Split(',')[0]; // Trim value name and index in exe path. e.g.: C:\Windows\Notepad.exe, 0 => C:\Windows\Notepad.exe
                                if (System.IO.File.Exists(exePath))
                                {
                                    gameInfoList.Add(new GameSignatureInfo
                                    {
                                        LaunchExe = exePath,
                                        DisplayName = subkey.GetValue("DisplayName").ToString(),
                                        Color = GetGameColorFromExe(exePath)
                                    });
                                }
                            }
                        }
                    }
                }

                // Sorting happens only on success. The catch returns whatever was gathered,
                // unsorted.
                return gameInfoList.OrderBy(x => x.DisplayName).ToList();
            }
            catch (Exception ex)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {ex.Message}");
                return gameInfoList;
            }
        }

        /// <summary>
        /// Unlike the list methods, this has no try, so mapping or client exceptions reach the
        /// caller.
        /// </summary>
        public string GetGameColor(GameSignatureInfo gameInfo)
        {
            GameSignature gameSig = null;
            gameSig = EmitMapper.ObjectMapperManager.DefaultInstance.GetMapper<GameSignatureInfo, GameSignature>().Map(gameInfo);
            return _gameManagerClient.GetGameColor(new GameInfo(gameSig));
        }

        public string GetGameColorFromExe(string path)
        {
            return _gameManagerClient.GetDefaultColorFromExe(path);
        }

        /// <summary>
        /// Blocks on the asynchronous download through Result. A null result gives null.
        /// </summary>
        public string GetCoverArt(Guid id)
        {
            return _gameManagerClient.DownloadExtendedGameInfoAsync(id.ToString()).Result?.CoverArt;
        }

        /// <summary>
        /// The ?. makes a null list count as no game running.
        /// </summary>
        public bool IsGameRunning()
        {
            return _runningGames?.Count > 0;
        }

        /// <summary>
        /// True only when the client returns GameScanner_OK. Exceptions are not caught here.
        /// </summary>
        public bool SetGameColor(GameSignatureInfo gameInfo, string gameColor)
        {
            GameSignature gameSig = null;
            gameSig = EmitMapper.ObjectMapperManager.DefaultInstance.GetMapper<GameSignatureInfo, GameSignature>().Map(gameInfo);
            return _gameManagerClient.SetGameColor(new GameInfo(gameSig), gameColor) == GameScannerErrorCode.GameScanner_OK;
        }

        /// <summary>
        /// The default color is computed from the game's signature and then stored, just as an
        /// explicit SetGameColor call would.
        /// </summary>
        public bool SetDefaultColor(GameSignatureInfo gameInfo)
        {
            GameSignature gameSig = null;
            gameSig = EmitMapper.ObjectMapperManager.DefaultInstance.GetMapper<GameSignatureInfo, GameSignature>().Map(gameInfo);
            string defaultColor = _gameManagerClient.GetDefaultColorFromGameSignature(gameSig);
            return _gameManagerClient.SetGameColor(new GameInfo(gameSig), defaultColor) == GameScannerErrorCode.GameScanner_OK;
        }

        /// <summary>
        /// Unlike GetLocalGameList, entries whose lookup failed are dropped, so the result holds no
        /// nulls.
        /// </summary>
        public IList<GameSignatureInfo> GetAllMostPlayedGames()
        {
            IList<GameSignatureInfo> gameList = new List<GameSignatureInfo>();

            try
            {
                List<GameSettings> mostPlayedGames = _gameManagerClient.GetMostPlayedGames();
                if ((mostPlayedGames == null) || !mostPlayedGames.Any())
                {
                    return gameList;
                }

                foreach (GameSettings settings in mostPlayedGames)
                {
                    GameSignatureInfo gameInfo = GetGameSignatureInfo(settings.INFO_EntryGUID);

                    if (gameInfo != null)
                    {
                        gameList.Add(gameInfo);
                    }
                }

                return gameList;
            }
            catch (Exception ex)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {ex.Message}");
                return gameList;
            }
        }

        /// <summary>
        /// Runs both stop paths for the game outside _lock, restoring a profile or pack only where
        /// the stacks call for it. It returns true whatever they do.
        /// </summary>
        public bool UnlinkGame(Guid guid)
        {
            DoStopGameProfile(guid);
            DoStopGameLightPack(guid);

            return true;
        }
    }
}
