// Stand-in for the user record of Ixtelin.AccountManager.AccountManagerClient (vendor account
// manager client, not in the repo): the Windows user, signed in offline, with the token the programs
// send to the local service as "Authorization: Bearer <token>".
namespace Ixtelin.AccountManager
{
    public class AccountUser
    {
        public AccountUser(string loginId, string token)
        {
            LoginId = loginId;
            Token = token;
        }

        public string LoginId { get; }

        public string Token { get; }
    }
}
