// Stand-in for Ixtelin.GameManagerClientLib.GameManagerClientFactory (game scanner client; the
// scanner is a separate product not in the repo). It creates the local GameManagerClient.
using Ixtelin.GameScannerCommon.Common;

namespace Ixtelin.GameManagerClientLib
{
    public class GameManagerClientFactory
    {
        /// <summary>
        /// A client for one application and user: each user's lists are kept apart. With
        /// watchGames the client reports games starting and stopping once connected.
        /// </summary>
        public IGameManagerClient CreateGameManagerClient(AppName appName, string userId, bool watchGames)
        {
            return new GameManagerClient(appName, userId, watchGames);
        }
    }
}
