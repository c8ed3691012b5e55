/*
 * Declares game mode on and off notifications carrying a device handle and a bool. There is a
 * plain event and an SR event of identical signature, and one method.
 */
namespace Common.DeviceCallbacks
{
    public delegate void OnGameModeStateChanged(long handle, bool bOn);
    public delegate void OnGameModeStateChangedSR(long handle, bool bOn);

    public interface IGameModeCallback
    {
        event OnGameModeStateChanged GameModeStateChangedEvent;
        event OnGameModeStateChangedSR GameModeStateChangedSREvent;
        void GameModeStateChange(long handle, bool bOn);
    }
}
