// Stand-in for Ixtelin.GameManagerClientLib.IGameManagerClient, the game scanner's client
// interface (the scanner is a separate product not in the repo). Only the members 045
// Common.GameManager calls; GameManagerClient implements them locally.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Contract.GameManager;
using Ixtelin.GameScannerCommon;
using Ixtelin.GameScannerCommon.Common;

namespace Ixtelin.GameManagerClientLib
{
    public interface IGameManagerClient
    {
        /// <summary>Raised when a game of either list starts running.</summary>
        event EventHandler<GameSignatureEventArgs> GameStartedEvent;

        /// <summary>Raised when a running game's last process ends.</summary>
        event EventHandler<GameSignatureEventArgs> GameStoppedEvent;

        /// <summary>Opens the scanner's lists; the other calls need it first. False when they can't be opened.</summary>
        bool ConnectToService();

        GameScannerErrorCode StartScan();

        GameScannerErrorCode StopScan();

        List<GameSignature> GetLocalGameList();

        List<GameSignature> GetUserGameList();

        GameScannerErrorCodeEnum ClearLocalGameList();

        GameScannerErrorCodeEnum ClearUserGameList();

        GameScannerErrorCodeEnum AddGameToUserGameList(GameSignature gameSignature);

        GameScannerErrorCodeEnum AddSteamUrlToUserGameList(string urlFilePath);

        /// <summary>The XML file that holds the list: its full path, or only its name.</summary>
        string GetXmlFilename(GameListType listType, bool fullPath);

        /// <summary>The game with this id from either list; null when neither has it.</summary>
        GameSignature GetGameSignature(Guid entryGuid);

        /// <summary>Seconds the game has run, the current run included.</summary>
        int GetTotalPlayedTime(GameInfo gameInfo);

        DateTime GetUserLastInteractTime(GameInfo gameInfo);

        /// <summary>The colour the user set for the game, else its default colour.</summary>
        string GetGameColor(GameInfo gameInfo);

        GameScannerErrorCode SetGameColor(GameInfo gameInfo, string color);

        /// <summary>The main colour of the executable's icon, "#RRGGBB"; null when it can't be read.</summary>
        string GetDefaultColorFromExe(string path);

        string GetDefaultColorFromGameSignature(GameSignature gameSignature);

        /// <summary>Settings of the games that have been played, longest played first.</summary>
        List<GameSettings> GetMostPlayedGames();

        /// <summary>Extra information about a game (cover art); null when the game is unknown.</summary>
        Task<ExtendedGameInfo> DownloadExtendedGameInfoAsync(string entryGuid);
    }
}
