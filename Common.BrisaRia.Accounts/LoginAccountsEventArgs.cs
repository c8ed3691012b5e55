using System;
using Contract.Central;

namespace Common.BrisaRia.Accounts
{
    /// <summary>
    /// Outcome of a login; the accounts hub relays Result to the UI unchanged.
    /// </summary>
    public class LoginAccountsEventArgs : EventArgs
    {
        public SynapseLoginResult Result { get; set; }

        public LoginAccountsEventArgs()
        {
        }

        public LoginAccountsEventArgs(SynapseLoginResult result)
        {
            Result = result;
        }
    }
}
