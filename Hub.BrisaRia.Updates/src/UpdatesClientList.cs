/*
 * Thread-safe list of updates-hub clients, differing from its base only in the Name it reports.
 */
using Common.Internal;

namespace Hub.BrisaRia.Updates
{
    public class UpdatesClientList : ThreadSafeList<UpdatesClient>
    {
        public UpdatesClientList(ITextLogger logger) : base(logger)
        {}

        protected override string Name => "UpdatesClientList";
    }
}
