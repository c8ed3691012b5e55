using System;
using Contract.Central;

namespace Common.BrisaRia.Accounts
{
    /// <summary>
    /// Why the user is being logged out; the accounts hub relays Reason to the UI unchanged.
    /// </summary>
    public class LogoutAccountsEventArgs : EventArgs
    {
        public SynapseLogoutReason Reason { get; set; }

        public LogoutAccountsEventArgs()
        {
        }

        public LogoutAccountsEventArgs(SynapseLogoutReason reason)
        {
            Reason = reason;
        }
    }
}
