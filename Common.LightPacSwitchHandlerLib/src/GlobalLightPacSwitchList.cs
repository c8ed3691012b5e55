/*
 * Names the thread-safe list of LightingEffects that the light-pac switch handler fills through
 * Register and scans on each switch.
 */
using Common.Internal;
using Contract.LightingEffectsLib;

namespace Common.LightPacSwitchHandlerLib
{
    public class GlobalLightPacSwitchList : ThreadSafeList<LightingEffects>
    {
        public GlobalLightPacSwitchList(ITextLogger logger)
            : base(logger)
        { }

        protected override string Name
        {
            get { return "GlobalLightPacSwitchList"; }
        }
    }
}
