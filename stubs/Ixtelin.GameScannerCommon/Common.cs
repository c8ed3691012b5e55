// Stand-in for the game scanner's Ixtelin.GameScannerCommon.Common enums (the scanner is a
// separate product not in the repo): the client application names, the list kinds and the
// scanner's own result codes that 045 Common.GameManager compares against.
namespace Ixtelin.GameScannerCommon.Common
{
    /// <summary>
    /// The application that opens a client; each keeps its own client.
    /// </summary>
    public enum AppName
    {
        RZSYNCTRAY = 0,
        SYNAPSE
    }

    /// <summary>
    /// The game lists the scanner keeps, each in its own XML file.
    /// </summary>
    public enum GameListType
    {
        LOCAL_GAME_LIST = 0,
        USER_GAME_LIST,
        GAME_SETTINGS
    }

    /// <summary>
    /// Results of the scanner's control calls (scan, colour).
    /// </summary>
    public enum GameScannerErrorCode
    {
        GameScanner_OK = 0,
        GameScanner_NOT_RUNNING,
        GameScanner_ALREADY_RUNNING,
        GameScanner_NOT_CONNECTED,
        GameScanner_GAME_NOT_FOUND,
        GameScanner_FAILED
    }
}
