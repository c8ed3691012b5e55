// Stand-in for the BrisaRia account sign-in service's registration: the host loads this package
// and gets the local offline account (OfflineAccounts) as its one IAccounts.
using Common.BrisaRia.Accounts;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Accounts.Offline
{
    public class OfflineAccountsPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // One account for the whole service, so every subscriber sees the same events.
            container.Register<IAccounts, OfflineAccounts>(Lifestyle.Singleton);
        }
    }
}
