using System.Collections.Generic;
using Common.Internal;
using Contract.Central;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;

namespace Hub.BrisaRia.Accounts
{
    /// <summary>
    /// Clients address this hub by the name "AccountsHub"; renaming it breaks their proxies.
    /// </summary>
    [HubName(@"AccountsHub")]
    public class AccountsHub : Microsoft.AspNet.SignalR.Hub
    {
        private readonly ITextLogger _logger;
        private readonly IAccountsManager _manager;

        public AccountsHub(ITextLogger logger, IAccountsManager manager)
        {
            _logger = logger;
            _manager = manager;
        }

        public override System.Threading.Tasks.Task OnConnected()
        {
            // The manager captures the hub context on connect; without this call no events would
            // be relayed to clients.
            _manager?.OnConnected(Context.ConnectionId);
            return base.OnConnected();
        }

        public override System.Threading.Tasks.Task OnDisconnected(bool stopCalled)
        {
            // Removes the connection from the shared client list whether the client stopped or
            // timed out.
            _manager?.OnDisconnected(stopCalled, Context.ConnectionId);
            return base.OnDisconnected(stopCalled);
        }

        public override System.Threading.Tasks.Task OnReconnected()
        {
            // A reconnecting connection is added again under the same id.
            _manager?.OnReconnected(Context.ConnectionId);
            return base.OnReconnected();
        }

        /// <summary>
        /// This method handles the 'Login' call from Synapse that does a 'Silent log-in'. The SR receives the response 
        /// via the Synapse OnLoginComplete and relays that to JavaScript side via OnLoginComplete
        /// </summary>
        public bool Login()
        {
            // Without a manager every boolean call reports false rather than throwing to the
            // client.
            return _manager != null && _manager.Login();
        }

        /// <summary>
        /// This method handles the 'IsLoggedInUser' call from Synapse that queries if the curren user profile is already logged-in.
        /// </summary>
        public bool IsLoggedInUser()
        {
            return _manager != null && _manager.IsLoggedInUser();
        }

        /// <summary>
        /// This method handles the 'ShowLoginUI' call from Synapse that displays Login UI on which User sees. The SR receives the response 
        /// via the Synapse OnLoginComplete and relays that to JavaScript side via OnLoginComplete.
        /// </summary>
        public bool ShowLogin()
        {
            return _manager != null && _manager.ShowLoginUI();
        }

        /// <summary>
        /// This method handles the 'Logout' call from Synapse. The SR receives the response 
        /// via the Synapse OnLogoutComplete and relays that to JavaScript side via OnLogoutComplete.
        /// </summary>

        public bool Logout()
        {
            return _manager != null && _manager.Logout();
        }

        /// <summary>
        /// This method handles the 'GetSettingList' call from Synapse. 
        /// </summary>
        public IList<SettingDefinitionInfo> GetSettingList(string path, SettingSourceEnum settingSource)
        {
            // Null here means no manager, unlike the manager's own empty-list fallback on failure.
            return _manager?.GetSettingList(path, settingSource);
        }

        /// <summary>
        /// This method handles the 'GetLastSync' call from Synapse that queries for last sync date and time
        /// </summary>
        /// <returns>Date and time of last sync.</returns>
        public System.DateTime? GetLastSync()
        {
            return _manager?.GetLastSync();
        }

        /// <summary>
        /// This method handles the 'ResolveConflict' call from Synapse that solve the setting conflict.
        /// </summary>
        public void ResolveConflict(DataSyncItemInfo item, SettingSourceEnum source)
        {
            _manager?.ResolveConflict(item, source);
        }

        /// <summary>
        /// This method handles the 'DeleteFolder' call from Synapse 
        /// </summary>
        public uint DeleteFolder(string path)
        {
            // A missing manager reports the same Other code the manager uses when the delete
            // throws.
            return _manager?.DeleteFolder(path) ?? (uint)DeleteFolderError.Other;
        }

        /// <summary>
        /// This method handles the 'Sync' call from Synapse. 
        /// </summary>
        public void StartSync(string path)
        {
            _manager?.StartSync(path);
        }

        /// <summary>
        /// This method handles the 'CancelSync' call from Synapse. 
        /// </summary>
        public void CancelSync()
        {
            _manager?.CancelSync();
        }

        /// <summary>
        /// This method handles the 'PushBigData' call from Synapse. 
        /// </summary>
        public BigDataPushStatusEnum PushBigData(List<string> dataFiles)
        {
            // Without a manager, Failed is reported just as when the push throws.
            return _manager?.PushBigData(dataFiles) ?? BigDataPushStatusEnum.Failed;
        }

        /// <summary>
        /// This method handles the 'GetUserProfileAvatar' call from Synapse. 
        /// </summary>
        public byte[] GetUserProfileAvatar()
        {
            return _manager?.GetIxtelinUserAvatar();
        }

        /// <summary>
        /// This method handles the 'GetSystemUser' call from Synapse. 
        /// </summary>
        public string GetSystemUser()
        {
            return _manager?.GetSystemUser();
        }

        /// <summary>
        /// This method handles the 'GetIxtelinUser' call from Synapse. 
        /// </summary>
        public IxtelinUserInfo GetIxtelinUser()
        {
            return _manager?.GetIxtelinUser();
        }
    }
}
