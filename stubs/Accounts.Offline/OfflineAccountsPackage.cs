// Stand-in for the BrisaRia account sign-in service's registration: the host loads this package
// and gets the local offline account (OfflineAccounts) as its one IAccounts.
using Common.BrisaRia.Accounts;
using Common.Host;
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
            // The account service is usable as soon as the host has started, and says so
            // (BrisaRiaEnabled, which nothing else raises): 347's DeviceAndNatashaHandler then signs
            // the session's user in once (TryLogin), which loads the user's settings.
            container.RegisterInitializer<IServiceStatus>(status => status.OnServiceStatusChangedEvent += changed =>
            {
                if (changed == ServiceStatus.Started)
                    status.ServiceStatusChanged(ServiceStatus.BrisaRiaEnabled);
            });
        }
    }
}
