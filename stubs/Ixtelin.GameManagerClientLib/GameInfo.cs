// Stand-in for Ixtelin.GameManagerClientLib.GameInfo and ExtendedGameInfo (game scanner client
// types; the scanner is a separate product not in the repo).
using Ixtelin.GameScannerCommon;

namespace Ixtelin.GameManagerClientLib
{
    /// <summary>
    /// Names one game in the per-game calls of the client.
    /// </summary>
    public class GameInfo
    {
        public GameInfo(GameSignature gameSignature)
        {
            GameSignature = gameSignature;
        }

        public GameSignature GameSignature { get; private set; }
    }

    /// <summary>
    /// Extra information about a game.
    /// </summary>
    public class ExtendedGameInfo
    {
        public string GameId { get; set; }

        public string DisplayName { get; set; }

        /// <summary>
        /// Path of the game's cover art image; null when there is none.
        /// </summary>
        public string CoverArt { get; set; }
    }
}
