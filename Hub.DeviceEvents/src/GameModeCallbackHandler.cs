/*
 * Relays a game mode on/off change for a device handle to GameModeStateChangedEvent and then to
 * GameModeStateChangedSREvent, skipping either one that has no subscribers.
 */
using Common.DeviceCallbacks;
using Common.Internal;

namespace Hub.DeviceEvents
{
    public class GameModeCallbackHandler : IGameModeCallback
    {
        public event OnGameModeStateChanged GameModeStateChangedEvent;
        public event OnGameModeStateChangedSR GameModeStateChangedSREvent;

        public void GameModeStateChange(long handle, bool bOn)
        {
            GameModeStateChangedEvent?.Invoke(handle, bOn);
            GameModeStateChangedSREvent?.Invoke(handle, bOn);
        }
    }
}
