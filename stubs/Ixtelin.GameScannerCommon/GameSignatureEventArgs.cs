// Stand-in for Ixtelin.GameScannerCommon.GameSignatureEventArgs: the argument of the game
// scanner's game started/stopped events (the scanner is a separate product not in the repo).
using System;

namespace Ixtelin.GameScannerCommon
{
    public class GameSignatureEventArgs : EventArgs
    {
        public GameSignatureEventArgs(GameSignature gameSignature)
        {
            GameSignature = gameSignature;
        }

        /// <summary>
        /// The game that started or stopped.
        /// </summary>
        public GameSignature GameSignature { get; private set; }
    }
}
