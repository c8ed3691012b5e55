/*
 * Client entry for the updates hub, built from a connection id.
 */
using Common.Internal;

namespace Hub.BrisaRia.Updates
{
    public class UpdatesClient : HubClient
    {
        public UpdatesClient(string connectionid) : base(connectionid)
        {}
    }
}
