// Stand-in for Ixtelin.GameScannerCommon.GameSignature (the game scanner's record of one game;
// the scanner is a separate product not in the repo). The members are those 045 Common.GameManager
// sets or reads, and those it copies by name to and from Contract.GameManager.GameSignatureInfo.
using System;

namespace Ixtelin.GameScannerCommon
{
    [Serializable]
    public class GameSignature
    {
        /// <summary>
        /// Where the game was found.
        /// </summary>
        public enum GameSourceEx
        {
            Unknown = 0,
            Steam,
            LocalFolder
        }

        /// <summary>
        /// How the game got into a list: by a folder scan or added by the user.
        /// </summary>
        public enum DetectMethod
        {
            UNKNOWN = 0,
            SCANNER,
            USER_MANUAL
        }

        public GameSignature()
        {
            EntryGUID = Guid.Empty;
            SourceEx = GameSourceEx.Unknown;
            DetectingMethod = DetectMethod.UNKNOWN;
        }

        /// <summary>
        /// Unique id of the game entry; the scanner assigns one when a game is added without it.
        /// </summary>
        public Guid EntryGUID { get; set; }

        public string DisplayName { get; set; }

        public string DisplayIconPath { get; set; }

        /// <summary>
        /// Full path of the game's executable (or of the shortcut file for a Steam URL).
        /// </summary>
        public string LaunchExe { get; set; }

        public string LaunchParams { get; set; }

        public GameSourceEx SourceEx { get; set; }

        public DetectMethod DetectingMethod { get; set; }

        public bool OverlayEnabled { get; set; }
    }
}
