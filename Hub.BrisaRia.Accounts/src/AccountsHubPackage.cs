/*
 * Registers the client list and the accounts manager as singletons, so every resolution shares one
 * manager, with its hub context, sync flag and client list.
 */
using Common.Internal;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Hub.BrisaRia.Accounts
{
    public class AccountsHubPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<IThreadSafeList<AccountsClient>, AccountsClientList>(Lifestyle.Singleton);
            container.Register<IAccountsManager, AccountsHubManager>(Lifestyle.Singleton);
        }
    }
}
