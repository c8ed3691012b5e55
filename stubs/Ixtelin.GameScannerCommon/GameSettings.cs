// Stand-in for Ixtelin.GameScannerCommon.GameSettings: what the game scanner keeps per game for
// the user (colour, play statistics). The scanner is a separate product not in the repo; 045
// Common.GameManager reads INFO_EntryGUID from the most-played list.
using System;

namespace Ixtelin.GameScannerCommon
{
    [Serializable]
    public class GameSettings
    {
        public GameSettings()
        {
            INFO_EntryGUID = Guid.Empty;
            UserLastInteractTime = DateTime.MinValue;
        }

        /// <summary>
        /// The game (GameSignature.EntryGUID) these settings belong to.
        /// </summary>
        public Guid INFO_EntryGUID { get; set; }

        /// <summary>
        /// The colour the user chose for the game, "#RRGGBB"; null while none was chosen.
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// Total time the game has run, in seconds.
        /// </summary>
        public int UserTotalPlayedTime { get; set; }

        /// <summary>
        /// How many times the game was started.
        /// </summary>
        public int UserTotalGameplayCount { get; set; }

        /// <summary>
        /// When the game was last started or stopped.
        /// </summary>
        public DateTime UserLastInteractTime { get; set; }
    }
}
