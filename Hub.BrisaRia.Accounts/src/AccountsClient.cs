/*
 * Holds one SignalR connection id for the accounts client list.
 */
using Common.Internal;

namespace Hub.BrisaRia.Accounts
{
    public class AccountsClient : HubClient
    {
        public AccountsClient(string connectionid) : base(connectionid)
        {
        }
    }
}
