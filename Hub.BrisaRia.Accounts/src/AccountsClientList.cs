/*
 * Thread-safe list of connected accounts clients, giving its base list the logger and a fixed
 * name.
 */
using Common.Internal;

namespace Hub.BrisaRia.Accounts
{
    public class AccountsClientList : ThreadSafeList<AccountsClient>
    {
        public AccountsClientList(ITextLogger logger) : base(logger)
        {
        }

        protected override string Name
        {
            get { return "AccountsClientList"; }
        }
    }
}
