/*
 * Thread-safe collection of connected lighting-effects clients, built on the shared list type with
 * a logger and its own Name.
 */
using Common.Internal;

namespace Hub.LightingEffects
{
    public class LightingEffectsClientList : ThreadSafeList<LightingEffectsClient>
    {
        public LightingEffectsClientList(ITextLogger logger)
            : base(logger)
        {
        }

        protected override string Name => "LightingEffectsClientList";
    }
}
