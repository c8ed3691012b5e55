/*
 * Holds profiles in a named ThreadSafeList that profile registration and profile-switch lookups
 * share.
 */
using Common.Internal;
using Contract.Common;

namespace Common.ProfileEventHandlerLib
{
    public class GlobalProfileSwitchList : ThreadSafeList<Profile>
    {
        public GlobalProfileSwitchList(ITextLogger logger) : base(logger)
        {
        }

        protected override string Name => "GlobalProfileSwitchList";
    }
}
