/*
 * Wraps a single connection id so the client list can hold one entry per connected client.
 */
using Common.Internal;

namespace Hub.LightingEffects
{
    public class LightingEffectsClient : HubClient
    {
        public LightingEffectsClient(string connectionid)
            : base(connectionid)
        {
        }
    }
}
