namespace Common.GameManager
{
    using System;
    using System.Collections.Generic;
    using Contract.GameManager;
    using JetBrains.Annotations;

    /// <summary>
    /// Delegate for when the state of a game changes.
    /// </summary>
    public delegate void OnGameStateChanged();

    /// <summary>
    /// Registered as a singleton in GameManagerPackage, so every caller sees the same instance, its
    /// lists and its event subscribers. Scanned games (the local list) and games added by
    /// executable path (the user list) are kept in separate lists, and each is cleared on its own.
    /// Those list operations report a GameScannerErrorCodeEnum rather than a bool.
    /// GetGameSignatureInfo is annotated CanBeNull and returns null when no game matches the id, so
    /// callers must check the result before use. The start and stop events carry no arguments, so
    /// handlers learn nothing about which game changed and must query the manager afterwards.
    /// IsGameRunning also takes no game, so it cannot answer for one specific title. Colours travel
    /// as strings, either read back from the saved value or derived from an executable path.
    /// </summary>
    public interface IGameManager
    {
        /// <summary>
        /// Gets the local game list.
        /// </summary>
        /// <returns>List of games</returns>
        IList<GameSignatureInfo> GetLocalGameList();

        /// <summary>
        /// Attempts to start a game scan.
        /// </summary>
        /// <returns>True if scan started otherwise false</returns>
        bool StartScan();

        /// <summary>
        /// Attempts to stop a game scan.
        /// </summary>
        /// <returns>True if scan stopped otherwise false</returns>
        bool StopScan();

        /// <summary>
        /// Attempts to clear the local game list.
        /// </summary>
        /// <returns>Result of removal</returns>
        GameScannerErrorCodeEnum ClearLocalGameList();

        /// <summary>
        /// Adds a game to the user game list.
        /// </summary>
        /// <param name="filePath">Game executable path</param>
        /// <returns>Result of addition</returns>
        GameScannerErrorCodeEnum AddGameToUserGameList(string filePath);

        /// <summary>
        /// Gets the user game list.
        /// </summary>
        /// <returns>List of games</returns>
        IList<GameSignatureInfo> GetUserGameList();

        /// <summary>
        /// Gets all exes in the process list
        /// </summary>
        /// <returns>list of exes</returns>
        IList<GameSignatureInfo> GetAllExecutables();

        /// <summary>
        /// Attempts to clear the user game list.
        /// </summary>
        /// <returns>Result of removal</returns>
        GameScannerErrorCodeEnum ClearUserGameList();

        /// <summary>
        /// Gets the total played time of a game from the game storage.
        /// </summary>
        /// <param name="gameInfo">Game</param>
        /// <returns>Total time played</returns>
        int GetTotalPlayedTime(GameSignatureInfo gameInfo);

        /// <summary>
        /// Gets the game signature info from a game ID.
        /// </summary>
        /// <param name="gameId">Game ID</param>
        /// <returns>Populated game signature info otherwise null</returns>
        [CanBeNull]
        GameSignatureInfo GetGameSignatureInfo(Guid gameId);

        /// <summary>
        /// Gets the game signature info for all the most played games.
        /// </summary>
        /// <returns>List of games</returns>
        IList<GameSignatureInfo> GetAllMostPlayedGames();

        /// <summary>
        /// Gets the saved game color
        /// </summary>
        /// <param name="gameInfo">Game signature info</param>
        /// <returns>game color</returns>
        string GetGameColor(GameSignatureInfo gameInfo);

        /// <summary>
        /// Gets the game color from executable
        /// </summary>
        /// <param name="path">Path to exe</param>
        /// <returns>Game color</returns>
        string GetGameColorFromExe(string path);

        /// <summary>
        /// Sets the game info to the defined color
        /// </summary>
        /// <param name="gameInfo">Game signature info</param>
        /// <param name="gameColor">Color to set</param>
        /// <returns>Result of save</returns>
        bool SetGameColor(GameSignatureInfo gameInfo, string gameColor);

        /// <summary>
        /// Sets the game info to the default color
        /// </summary>
        /// <param name="gameInfo">Game signature info</param>
        /// <returns>Result of save</returns>
        bool SetDefaultColor(GameSignatureInfo gameInfo);

        /// <summary>
        ///     Get game cover art <see cref="GameSignatureInfo.CoverArtBig" />.
        /// </summary>
        /// <returns>Cover art path</returns>
        string GetCoverArt(Guid id);

        /// <summary>
        /// Determines if the game is running or not
        /// </summary>
        /// <returns>If game is running</returns>
        bool IsGameRunning();

        /// <summary>
        /// Delegate method for when a game starts
        /// </summary>
        event OnGameStateChanged GameStartedEvent;

        /// <summary>
        /// Delegate method for when a game stops
        /// </summary>
        event OnGameStateChanged GameStoppedEvent;

        /// <summary>
        /// Unlinks a game from the game manager
        /// </summary>
        /// <param name="guid">Game ID</param>
        /// <returns>True if unlinked otherwise false</returns>
        bool UnlinkGame(Guid guid);

        /// <summary>
        /// Targets a window by executable string rather than by game Guid, unlike the other
        /// per-game members. Callers therefore pass the exe, not a GameSignatureInfo or id.
        /// </summary>
        void SetForegroundWindow(string exe);
    }
}
