using System;
using System.Collections.Generic;
using System.Reflection;
using Common.Internal;
using Common.BrisaRia;
using Common.BrisaRia.Accounts;
using Contract.Central;
using Microsoft.AspNet.SignalR;

namespace Hub.BrisaRia.Accounts
{
    /// <summary>
    /// Singleton that forwards hub calls to the account service and broadcasts its events to all
    /// hub clients.
    /// </summary>
    public class AccountsHubManager : IAccountsManager
    {
        private readonly ITextLogger _logger;
        private readonly IAccounts _accounts;        
        /// <summary>
        /// Null until the first client connects; every broadcast before then is skipped through the
        /// null check.
        /// </summary>
        private IHubContext _context;
        private readonly IThreadSafeList<AccountsClient> _clients;
        /// <summary>
        /// Volatile because it is set from service event threads and read on hub call threads.
        /// </summary>
        private volatile bool _syncOngoing;

        public AccountsHubManager(ITextLogger logger, IAccounts accounts,
            IThreadSafeList<AccountsClient> clients)
        {
            _logger = logger;
            _clients = clients;
            _accounts = accounts;

            // Subscribed once for the singleton's lifetime; nothing here unsubscribes.
            _accounts.LoginComplete += OnLoginComplete;
            _accounts.LogoutStarted += OnLogoutStarted;
            _accounts.LogoutComplete += OnLogoutComplete;
            _accounts.OnPostLoadUserSettingsSR += OnPostLoadUserSettings;
            _accounts.OnUserProfileLoaded += OnUserProfileLoaded;
            _accounts.OnSyncProgress += OnSyncProgress;
            _accounts.OnSyncCompleteSR += OnSyncComplete;
        }

        /// <summary>
        /// This method relays the OnLoginComplete event to Synapse.
        /// </summary>
        /// <param name="args">Login Result from BrisaRia Service.</param>
        public void OnLoginComplete(LoginAccountsEventArgs args)
        {
            // Each relay catches and logs so a failed broadcast never reaches the account
            // service's event raiser.
            try
            {
                // The count is only logged; the broadcast uses Clients.All, not this list.
                _logger.Info(string.Format("Sending OnLoginComplete {0} client/s.", _clients?.Count));
                // Goes to every connected client, not only the one that asked to log in.
                _context?.Clients.All.OnLoginComplete(args.Result);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// This method relays the OnLogoutStarted event to Synapse.
        /// </summary>
        public void OnLogoutStarted(LogoutAccountsEventArgs args)
        {
            try
            {
                _logger.Info(string.Format("Sending OnLogoutStarted {0} client/s.", _clients?.Count));
                _context?.Clients.All.OnLogoutStarted(args.Reason);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// This method relays the OnLogoutComplete event from Synapse.
        /// </summary>
        /// <param name="args">Logout Reason</param>
        public void OnLogoutComplete(LogoutAccountsEventArgs args)
        {
            try
            {
                _logger.Info(string.Format("Sending OnLogoutComplete {0} client/s.", _clients?.Count));
                _context?.Clients.All.OnLogoutComplete(args.Reason);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// This method relays the OnPostLoadUserSettings event from Synapse.
        /// </summary>
        /// <param name="status">User Account First Sync Status</param>
        public void OnPostLoadUserSettings(UserSettingsChangedEnum status)
        {            
            try
            {
                // The status is only logged; clients receive OnPostFirstSyncComplete with no
                // arguments.
                _logger.Info(string.Format("Sending OnPostFirstSyncComplete {0} client/s. Action: {1}.", _clients?.Count, status));
                _context?.Clients.All.OnPostFirstSyncComplete();
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
            }

        }

        /// <summary>
        /// This method relays the OnUserProfileLoaded event from Synapse.
        /// </summary>
        public void OnUserProfileLoaded()
        {            
            try
            {
                _logger.Info(string.Format("Sending OnUserProfileLoaded {0} client/s.", _clients?.Count));
                _context?.Clients.All.OnUserProfileLoaded();
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// This method relays the OnSyncProgress event from Synapse.
        /// </summary>
        public void OnSyncProgress(SyncProgressEventArgsInfo args)
        {
            try
            {
                // Any progress event marks a sync as running, so StartSync ignores new requests
                // until OnSyncComplete clears it.
                _syncOngoing = true;
                // MERGE items are still broadcast, only not logged, to keep the log short.
                if (args.CurrentItem.Action != SyncActionEnum.MERGE)
                {                    
                    _logger.Info(string.Format("Sending OnSyncProgress to {0} client/s.  Current: {1} Status: {2} {3}/{4}", _clients?.Count, args.CurrentItem.Name,
                        args.CurrentItem.Action, args.CompleteItems, args.TotalItems));
                }
                _context?.Clients.All.OnSyncProgress(args);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// This method relays the OnSyncComplete event from Synapse.
        /// </summary>
        /// <param name="status">Status of Synchronization</param>
        public void OnSyncComplete(SyncStatusEnum status)
        {
            try
            {
                // Cleared before broadcasting so a client reacting to completion can start a new
                // sync at once.
                _syncOngoing = false;
                _logger.Info(string.Format("Sending OnSyncComplete to {0} client/s. Status: {1}", _clients?.Count, status));
                _context?.Clients.All.OnSyncComplete(status);
                
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// This method calls BrisaRia Account Service's 'Login' API.
        /// </summary>
        /// <returns>True when Center API success.</returns>
        public bool Login()
        {
            return _accounts != null && _accounts.TryLogin();
        }

        /// <summary>
        /// This method calls BrisaRia Account Service's 'ShowLoginUI' API.
        /// </summary>
        /// <returns>True when Center API success.</returns>
        public bool ShowLoginUI()
        {
            return _accounts != null && _accounts.ShowLoginUI();
        }
        
        /// <summary>
        /// This method calls BrisaRia Account Service's 'IsLoggedInUser' API.
        /// </summary>
        /// <returns>True when logged-in.</returns>
        public bool IsLoggedInUser()
        {
            // The false argument is passed as-is to the service query.
            return _accounts != null && _accounts.IsLoggedInUser(false);
        }

        /// <summary>
        /// This method calls BrisaRia Account Service's 'Logout' API.
        /// </summary>
        /// <returns>True when Center API success.</returns>
        public bool Logout()
        {
            return _accounts != null && _accounts.Logout();
        }

        public void OnConnected(string connectionid)
        {
            // Refreshed on every connect; the hub context is the only way to reach clients outside
            // a hub call.
            _context =  GlobalHost.ConnectionManager.GetHubContext<AccountsHub>();
            _clients?.Add(new AccountsClient(connectionid));
        }

        public void OnDisconnected(bool stopCalled, string connectionid)
        {
            // Removal relies on the list matching a new instance to the stored one by connection
            // id.
            _clients?.Remove(new AccountsClient(connectionid));
        }

        public void OnReconnected(string connectionid)
        {
            // Added without removing first, so a connection seen before may be listed twice.
            _clients?.Add(new AccountsClient(connectionid));

        }

        /// <summary>
        /// This method calls BrisaRia Account Service's 'GetSettingList' API.
        /// </summary>
        public IList<SettingDefinitionInfo> GetSettingList(string path, SettingSourceEnum settingSource)
        {
            // An empty list, not null, is returned when the service is missing or the call throws.
            IList<SettingDefinitionInfo> list = new List<SettingDefinitionInfo>();
            try
            {
                if (_accounts != null)
                {
                    list = _accounts.GetSettingList(path, settingSource);
                }
            }
            catch (Exception ex)
            {                
                _logger.Error(string.Format("{0}: {1}", ex.Message, MethodBase.GetCurrentMethod().Name));
            }
            return list;
        }

        /// <summary>
        /// This method calls BrisaRia Account Service's 'GetLastSyncDate' API.
        /// </summary> 
        /// <returns>Last Sync Date and Time.</returns>
        public DateTime? GetLastSync()
        {
            // Stays null when the service is missing or throws, so callers cannot tell that from
            // never synced.
            DateTime? date = null;
            try
            {                
                date = _accounts?.GetLastSyncDate();
            }
            catch (Exception ex)
            {                
                _logger.Error(string.Format("{0}: {1}", ex.Message, MethodBase.GetCurrentMethod().Name));             
            }
            return date;
        }

        /// <summary>
        /// This method calls BrisaRia Account Service's 'ResolveConflict' API that solves the setting conflict.
        /// </summary>
        public void ResolveConflict(DataSyncItemInfo item, SettingSourceEnum source)
        {
            try
            {
                // Not null-checked; a missing service ends up in the catch and is only logged.
                _accounts.ResolveConflict(item, source);
            }
            catch (Exception ex)
            {                
                _logger.Error(string.Format("{0}: Resolution failed - {1}", MethodBase.GetCurrentMethod().Name, ex.Message), ex);
            }
        }

        /// <summary>
        /// This method calls BrisaRia Account Service's 'DeleteFolder' API.
        /// </summary>
        /// <returns>Delete operation status.</returns>
        public uint DeleteFolder(string path)
        {
            // Other is the answer unless the service returns a code of its own.
            uint deleteFolderStatus = (uint)DeleteFolderError.Other;
            try
            {
                if (_accounts != null)
                {
                    deleteFolderStatus = _accounts.DeleteFolder(path);
                }
            }
            catch (Exception ex)
            {                
                _logger.Error(string.Format("{0}: {1}", ex.Message, MethodBase.GetCurrentMethod().Name));
            }
            return deleteFolderStatus;
        }


        /// <summary>
        /// This method calls BrisaRia Account Service's 'StartSync' API. 
        /// </summary>
        public void StartSync(string path)
        {
            try
            {
                // Skips the request while a sync is running; the flag is set only by progress
                // events, so two fast calls before the first progress event can both start a sync.
                if (!_syncOngoing)
                { 
                    _logger.Info("AccountsHubManager: timer syncing started");
                    _accounts?.StartSync(path);
                }
                else
                {
                    _logger.Info("AccountsHubManager: on going sync.");
                }
            }
            catch (Exception ex)
            {                
                _logger.Error(string.Format("{0}: {1}", ex.Message, MethodBase.GetCurrentMethod().Name));
            }
        }

        public void CancelSync()
        {
            try
            {
                _accounts?.CancelSync();
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", ex.Message, MethodBase.GetCurrentMethod().Name));
            }
        }


        /// <summary>
        /// This method calls BrisaRia Account Service's 'PushBigData' API. 
        /// </summary>
        public BigDataPushStatusEnum PushBigData(List<string> dataFiles)
        {
            // Failed is the answer unless the service returns a status.
            BigDataPushStatusEnum status = BigDataPushStatusEnum.Failed;
            try
            {
                if (_accounts != null)
                {
                    status = _accounts.PushBigData(dataFiles);
                }
            }
            catch (Exception ex)
            {                
                _logger.Error(string.Format("{0}: {1}", ex.Message, MethodBase.GetCurrentMethod().Name));
            }
            return status;
        }

        /// <summary>
        /// This method calls BrisaRia Account Service's 'GetIxtelinUserAvatar' API. 
        /// </summary>
        public byte[] GetIxtelinUserAvatar()
        {
            try
            {
                if (_accounts != null)
                {
                    return _accounts.GetIxtelinUserAvatar();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", ex.Message, MethodBase.GetCurrentMethod().Name));
            }
            // Null covers both a missing service and a failed call.
            return null;
        }

        /// <summary>
        /// This method calls BrisaRia Account Service's 'GetIxtelinUser' API. 
        /// </summary>
        public IxtelinUserInfo GetIxtelinUser()
        {
            try
            {
                if (_accounts != null)
                {
                    return _accounts.GetIxtelinUser();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", ex.Message, MethodBase.GetCurrentMethod().Name));
            }
            return null;
        }

        /// <summary>
        /// This method calls BrisaRia Account Service's 'GetSystemUser' API. 
        /// </summary>
        public string GetSystemUser()
        {
            try
            {
                if (_accounts != null)
                {
                    return _accounts.GetSystemUser();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}: {1}", ex.Message, MethodBase.GetCurrentMethod().Name));
            }
            return null;
        }
    }
}
