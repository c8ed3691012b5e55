/*
 * Wraps a SignalR connection to the AccountsHub for login, logout, sync, settings and user-profile
 * calls, and exposes it as one shared instance through Instance(). InitConnection builds the
 * connection and proxy and maps each server push to a private handler, which forwards it to the
 * matching public event. Start or StartAccountHub must then open the connection before proxy calls
 * reach the server. When the connection closes without a stop request, Connection_Closed rebuilds
 * and restarts it, so subscribers of this class's events stay attached while the connection object
 * is replaced. Proxy calls catch and log their exceptions and return a default value instead of
 * throwing.
 */
using System;
using System.Net.Http;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using System.Net.NetworkInformation;
using System.Collections.Generic;

using Ixtelin.Welbevia.Logging;

using Microsoft.AspNet.SignalR.Client;

using Contract.Central;
using Ixtelin.Welbevia.Common;
using Ixtelin.AccountManager;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// The explicit IHubClient.Start maps to the blocking StartAccountHub, while the public Start
    /// awaits the connection instead.
    /// </summary>
    public class AccountsClient : IHubClient
    {
        public delegate void OnLoginStateChangedEvent(SynapseLoginResult result);
        public delegate void OnSyncProgressEvent(SyncProgressEventArgsInfo args);
        public delegate void OnSyncCompleteEvent(SyncStatusEnum reason);
        public delegate void OnLogoutStateChangedEvent(SynapseLogoutReason reason);
        public delegate void OnPostFirstSyncCompleteEvent();

        public event OnLoginStateChangedEvent OnLoginComplete;
        public event OnSyncProgressEvent OnSyncProgress;
        public event OnSyncCompleteEvent OnSyncComplete;
        public event OnLogoutStateChangedEvent OnLogoutComplete;
        public event OnPostFirstSyncCompleteEvent OnPostFirstSyncComplete;

        /// <summary>
        /// OnSuccessfulSync, OnAppShutDown and ReloadProfilePic are raised from the
        /// OnPostFirstSyncComplete, OnAppExit and OnUserProfileLoaded hub pushes respectively.
        /// </summary>
        public event Action OnSuccessfulSync;
        public event Action OnAppShutDown;
        public event Action ReloadProfilePic;

        private HubConnectionHelper _hub;
        private IHubProxy _hubProx;
        /// <summary>
        /// Created lazily by Instance(); the constructor is private, so Instance() is the only way
        /// to obtain an AccountsClient.
        /// </summary>
        private static AccountsClient _instance;

        /// <summary>
        /// Cached login token; empty means nothing is cached, and GetIxtelinUserLoginToken fills it
        /// on the first lookup that yields a non-empty token.
        /// </summary>
        string _token = string.Empty;

        /// <summary>
        /// Set by Stop and StopAccountHub and cleared by both start methods; volatile because
        /// Connection_Closed reads it on whatever thread raises the Closed event.
        /// </summary>
        private volatile bool _stopRequested;

        /// <summary>
        /// Built with two empty strings; only GetIxtelinUserLoginToken uses it, to read the current
        /// user's token.
        /// </summary>
        private AccountManagerClient _accounts = new AccountManagerClient(string.Empty, string.Empty);

        /// <summary>
        /// Every call after the first returns the same object; the first call also builds the hub
        /// connection through the constructor but does not start it.
        /// </summary>
        public static AccountsClient Instance()
        {
            if (_instance == null)
            {
                _instance = new AccountsClient();
            }
            return _instance;
        }

        private AccountsClient()
        {
            InitConnection();
        }

        /// <summary>
        /// Replaces _hub and _hubProx with new objects on each run, so the handlers and the Closed
        /// subscription are registered on the new connection. It runs once from the constructor and
        /// again after each close that was not requested.
        /// </summary>
        private void InitConnection()
        {
            _hub = new HubConnectionHelper();
            // The proxy name must match the server hub name, and each On registration below binds
            // a server method name to one private handler.
            _hubProx = _hub.Connection.CreateHubProxy("AccountsHub");

            #region Subscribe event
            // IMPORTANT!!
            //
            // SignalR need the callback to happens on an non UI thread else the connection will close silently
            // * This apply to .NET 4.5.1 and SignalR 2.2.0
            // https://github.com/SignalR/SignalR/issues/3138
            //
            _hubProx.On<SynapseLoginResult>("OnLoginComplete", (args) =>
            {
                _OnLoginComplete(args);
            });
            _hubProx.On<SynapseLogoutReason>("OnLogoutComplete", (args) =>
            {
                _OnLogoutComplete(args);
            });
            _hubProx.On("OnPostFirstSyncComplete", () =>
            {
                _OnPostFirstSyncComplete();
            });
            _hubProx.On("OnUserProfileLoaded", () =>
            {
                OnUserProfileLoaded();
            });
            _hubProx.On("OnAppExit", () =>
            {
                _OnAppExit();
            });
            _hubProx.On<SyncProgressEventArgsInfo>("OnSyncProgress", (args) =>
            {
                _OnSyncProgress(args);
            });
            _hubProx.On<SyncStatusEnum>("OnSyncComplete", (status) =>
            {
                _OnSyncComplete(status);
            });
            #endregion

            // Connection_Closed drives the reconnect, so without this subscription a dropped
            // connection would stay closed.
            _hub.Connection.Closed += Connection_Closed;
        }

        private void _OnSyncProgress(SyncProgressEventArgsInfo args)
        {
            OnSyncProgress?.Invoke(args);
        }

        private void _OnSyncComplete(SyncStatusEnum status)
        {
            // Only COMPLETE is forwarded and any other status is dropped, so OnSyncComplete
            // subscribers only ever receive COMPLETE.
            if (status == SyncStatusEnum.COMPLETE) { OnSyncComplete?.Invoke(status); }
        }

        private void OnUserProfileLoaded()
        {
            ReloadProfilePic?.Invoke();
        }

        /// <summary>
        /// Runs on every close; unless the close was caused by Stop, the client reconnects
        /// again.
        /// </summary>
        private async void Connection_Closed()
        {
            try
            {
                // Checked first so that a close caused by Stop or StopAccountHub ends here without
                // rebuilding the connection.
                if (_stopRequested) { return; }
                // The old connection is disposed before InitConnection overwrites _hub with a new
                // one.
                _hub?.Dispose();
                RzLogger.WriteLine($"AccountsClient Connection_Closed: Disconnected, retrying to reconnect...");
                Thread.Sleep(5);
                InitConnection();
                // Start clears _stopRequested again and opens the rebuilt connection; its bool
                // result is not checked here.
                await Start();
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - AccountsClient: Exception in Connection_Closed" + Environment.NewLine + ex.ToString());
            }
        }

        //
        //  Callback Function
        //
        private void _OnPostFirstSyncComplete()
        {
            try
            {
                // The steps run in order: OnSuccessfulSync, then the UI client's OnSyncComplete,
                // then OnPostFirstSyncComplete. An exception in any step is logged and skips the
                // steps after it.
                OnSuccessfulSync?.Invoke();
                BrisaRiaClientUI.Instance().OnSyncComplete();

                OnPostFirstSyncComplete.Invoke();
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - AccountsClient: Exception in OnPostFirstSyncComplete" + Environment.NewLine + ex.ToString());
            }
        }

        private void _OnAppExit()
        {
            try
            {
                OnAppShutDown?.Invoke();
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - AccountsClient: Exception in _OnAppExit" + Environment.NewLine + ex.ToString());
            }
        }

        private void _OnLogoutComplete(SynapseLogoutReason args)
        {
            try
            {
                // Clearing the cached token here makes the next GetIxtelinUserLoginToken call fetch
                // a fresh one.
                _token = string.Empty;
                if (OnLogoutComplete != null)
                {
                    OnLogoutComplete(args);
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - AccountsClient: Exception in _OnLogoutComplete" + Environment.NewLine + ex.ToString());
            }
        }

        private void _OnLoginComplete(SynapseLoginResult args)
        {
            try
            {
                // The cached token is cleared here as well, so the token for the newly logged-in
                // user is fetched on the next request.
                _token = string.Empty;
                if (OnLoginComplete != null)
                {
                    OnLoginComplete(args);
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - AccountsClient: Exception in _OnLoginComplete" + Environment.NewLine + ex.ToString());
            }
        }

        //
        //  Proxy Function
        //
        public async Task<bool> Start()
        {
            bool started = false;

            try
            {
                // Cleared before starting so that a later unrequested close triggers a reconnect
                // again; the method returns true only if the start completed without throwing.
                _stopRequested = false;
                await _hub.Connection.Start();
                started = true;
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - AccountsClient: Exception in Start" + Environment.NewLine + ex.ToString());
            }

            return started;
        }

        public bool Stop()
        {
            bool stopped = false;

            try
            {
                // The flag is set before stopping so that any Closed event raised during the stop
                // is ignored by Connection_Closed.
                _stopRequested = true;
                _hub.Connection.Stop();
                stopped = true;
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - AccountsClient: Exception in Stop" + Environment.NewLine + ex.ToString());
            }

            return stopped;
        }

        public bool Login()
        {
            bool value = false;

            try
            {
                if (_hubProx != null)
                {
                    // Blocks the calling thread on Result until the hub replies; a hub error
                    // arrives wrapped in an AggregateException, is logged below and leaves false.
                    value = _hubProx.Invoke<bool>("Login").Result;
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - AccountsClient: Exception in Login" + Environment.NewLine + ex.ToString());
            }

            return value;
        }

        public async Task<string> GetIxtelinUserLoginId()
        {
            try
            {
                if (_hubProx != null)
                {
                    var result = await _hubProx.Invoke<IxtelinUserInfo>("GetIxtelinUser");
                    // Returns the LoginId from the hub's user info; an empty string comes back
                    // when the proxy is null or the call throws.
                    return result.LoginId;
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - AccountsClient: Exception in GetIxtelinUserLoginId" + Environment.NewLine + ex.ToString());
            }

            return "";
        }

        public string GetIxtelinUserLoginToken()
        {
            try
            {
                // A cached token is returned without checking the connection state until a login
                // or logout push clears it.
                if (!string.IsNullOrEmpty(_token)) { return _token; }

                // A token is fetched only while the hub connection is Connected; otherwise an
                // empty string is returned and nothing is cached.
                if (_hubProx != null && _hub != null && _hub.Connection.State == ConnectionState.Connected)
                {
                    string token = _accounts.GetCurrentUser().Token;
                    // An empty token is returned but not cached, so the next call asks the account
                    // manager again.
                    if (!string.IsNullOrEmpty(token))
                    {
                        _token = token;
                    }
                    return token;
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine(ex.Message);
            }

            return string.Empty;
        }

        public bool Logout()
        {
            bool value = false;

            try
            {
                if (_hubProx != null)
                {
                    value = _hubProx.Invoke<bool>("Logout").Result;
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - AccountsClient: Exception in Logout" + Environment.NewLine + ex.ToString());
            }

            return value;
        }

        public async Task<bool> GetSettingList(string path, SettingSourceEnum settingSource)
        {
            bool result = false;

            try
            {
                if (_hubProx != null)
                {
                    // The result is true whenever the hub call completes, even for an empty list,
                    // and the list itself does not reach the caller.
                    var list = await _hubProx.Invoke<IList<SettingDefinitionInfo>>("GetSettingList", path, settingSource);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - AccountsClient: Exception in GetSettingList" + Environment.NewLine + ex.ToString());
            }

            return result;
        }

        public uint DeleteFolder(string path)
        {
            // Returns 3 when the proxy is null or the call throws; otherwise the hub's value is
            // passed through unchanged.
            uint result = 3;

            try
            {
                if (_hubProx != null)
                {
                    result = _hubProx.Invoke<uint>("DeleteFolder", path).Result;
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - AccountsClient: Exception in DeleteFolder" + Environment.NewLine + ex.ToString());
            }

            return result;
        }

        public void StartSync(string path)
        {
            try
            {
                if (_hubProx != null)
                {
                    // The returned task is not awaited, so only exceptions thrown while starting
                    // the call reach the catch below.
                    _hubProx.Invoke("StartSync", path);
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - AccountsClient: Exception in StartSync" + Environment.NewLine + ex.ToString());
            }
        }
        public void ShowFeedback()
        {
            try
            {
                // Goes straight to the UI client's singleton rather than through the hub
                // connection.
                BrisaRiaClientUI.Instance().ShowFeedback(IxtelinAppsEnum.SYNAPSE);
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - AccountsClient: Exception in ShowFeedback" + Environment.NewLine + ex.ToString());
            }
        }

        public void ShowPage(BrisaRiaPagesEnum page)
        {
            try
            {
                BrisaRiaClientUI.Instance().ShowPage(page);
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - AccountsClient: Exception in ShowPage" + Environment.NewLine + ex.ToString());
            }     
        }

        public async Task<bool> ShowLoginUI()
        {
            bool value = false;

            try
            {
                if (_hubProx != null)
                {
                    value = await _hubProx.Invoke<bool>("ShowLogin");
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - AccountsClient: Exception in ShowLoginUI" + Environment.NewLine + ex.ToString());
                return false;
            }

            return value;
        }

        public string LoggedInUser()
        {
            string userName = null;

            try
            {
                // Queries WMI on the local machine for Win32_ComputerSystem and keeps the UserName
                // of the last object returned.
                ManagementScope scope = new ManagementScope(@"\\.\root\cimv2");
                scope.Connect();
                ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_ComputerSystem");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);

                foreach (ManagementObject process in searcher.Get())
                {
                    userName = process["UserName"].ToString();
                }
                string[] userNameNoDomain = userName.Split('\\');
                userName = userNameNoDomain[userNameNoDomain.Length - 1];
            }
            catch (Exception)
            {
                // Any failure, including a missing UserName value or no result, yields SYSTEM.
                userName = "SYSTEM";
            }
            return userName;
        }

        public async Task<bool> IsLoggedInUser()
        {
            bool value = false;

            try
            {
                if (_hubProx != null)
                {
                    value = await _hubProx.Invoke<bool>("IsLoggedInUser");
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - AccountsClient: Exception in IsLoggedInUser" + Environment.NewLine + ex.ToString());
                return false;
            }

            return value;
        }

        public async Task<byte[]> GetUserAvatar()
        {
            byte[] result = null;

            try
            {
                if (_hubProx != null)
                {
                    // Null when the proxy is null or the call throws, so callers must handle a
                    // missing avatar.
                    result = await _hubProx.Invoke<byte[]>("GetUserProfileAvatar");
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - AccountsClient: Exception in GetUserAvatar" + Environment.NewLine + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Callers going through IHubClient get the blocking start, not the async Start.
        /// </summary>
        bool IHubClient.Start()
        {
            return StartAccountHub();
        }

        public bool StartAccountHub()
        {
            bool started = false;

            try
            {
                _stopRequested = false;
                // Wait() blocks until the connection is up; a start failure comes wrapped in an
                // AggregateException, is logged and leaves false.
                _hub.Connection.Start().Wait();
                started = true;
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - AccountsClient: Exception in StartAccountHub" + Environment.NewLine + ex.ToString());
            }

            return started;
        }

        public bool StopAccountHub()
        {
            bool stopped = false;

            try
            {
                // Same steps as Stop: the flag is set before stopping so Connection_Closed skips
                // the reconnect.
                _stopRequested = true;
                _hub.Connection.Stop();
                stopped = true;
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - AccountsClient: Exception in StopAccountHub" + Environment.NewLine + ex.ToString());
            }

            return stopped;
        }
    }
}
