// Stand-in for UpdateUtility.AccountManager.AccountManagerClient (vendor library, not in the
// repo): the account client whose token UpdateUtil sends with its requests. Registration with the
// local update folder needs no account, so it holds nothing.
namespace UpdateUtility.AccountManager
{
    public class AccountManagerClient
    {
    }
}
