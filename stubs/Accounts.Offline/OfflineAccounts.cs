// Stand-in for the BrisaRia account sign-in service (a cloud account service that is not rebuilt
// here): one local offline account for the Windows user the service runs as. Sign-in always
// succeeds without a server, the account's settings are plain files in a local folder
// (%ProgramData%\Ixtelin\Welbevia\Service\Settings\<user>), a sync finds nothing to sync, and no
// usage data is uploaded.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Common.BrisaRia.Accounts;
using Contract.Central;

namespace Accounts.Offline
{
    public class OfflineAccounts : IAccounts
    {
        /// <summary>
        /// Storage results: 0 is success (IAccounts), any failure is DeleteFolderError.Other.
        /// </summary>
        private const uint _OK = 0;
        private static readonly uint _FAILED = (uint)DeleteFolderError.Other;

        private readonly object _lock = new object();
        private readonly string _user;
        private volatile bool _loggedIn;
        private DateTime? _lastSync;

        public OfflineAccounts()
        {
            _user = Environment.UserName;
            SettingsRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "Ixtelin", "Welbevia", "Service", "Settings", SafeName(_user));
        }

        /// <summary>
        /// The folder that holds this account's settings files; every settings path is taken
        /// relative to it.
        /// </summary>
        public string SettingsRoot { get; }

        #region Sign-in

        public bool IsLoggedInUser()
        {
            return _loggedIn;
        }

        public bool IsLoggedInUser(bool showLoginUI)
        {
            return _loggedIn;
        }

        /// <summary>
        /// There are no credentials to check offline: the user is signed in and LoginComplete is
        /// raised with Success. On the sign-in itself (not on a repeat call while signed in) the
        /// user's settings are then loaded in the stages the subscribers expect: Init (caches
        /// dropped, 343), Pre (resolvers read the settings: 317, 030, 140), CompletedPre (228, 045),
        /// Post (settings pushed to the devices, 347).
        /// </summary>
        public bool TryLogin()
        {
            var signingIn = !_loggedIn;
            _loggedIn = true;
            LoginComplete?.Invoke(new LoginAccountsEventArgs(SynapseLoginResult.Success));
            if (signingIn)
            {
                foreach (var stage in new[] { OnInitLoadUserSettings, OnPreLoadUserSettings, OnCompletedPreLoadUserSettings, OnPostLoadUserSettings })
                    Raise(stage, UserSettingsChangedEnum.ACCOUNT);
            }
            // The account's update settings are there at once offline: the updates service may
            // now create its update client.
            OnPostLoadUserSettingsSR?.Invoke(UserSettingsChangedEnum.UpdatesSet);
            return true;
        }

        /// <summary>
        /// No login UI exists offline; the user is signed in as by TryLogin.
        /// </summary>
        public bool ShowLoginUI()
        {
            return TryLogin();
        }

        public bool Logout()
        {
            var args = new LogoutAccountsEventArgs();
            LogoutStarted?.Invoke(args);
            _loggedIn = false;
            LogoutComplete?.Invoke(args);
            PostLogoutComplete?.Invoke(args);
            return true;
        }

        /// <summary>
        /// The signed-in account is the Windows user; empty while signed out.
        /// </summary>
        public IxtelinUserInfo GetIxtelinUser()
        {
            if (!_loggedIn)
                return new IxtelinUserInfo();

            return new IxtelinUserInfo { Id = _user, LoginId = _user };
        }

        public byte[] GetIxtelinUserAvatar()
        {
            return null;
        }

        public string GetSystemUser()
        {
            return _user;
        }

        #endregion

        #region Settings storage

        public bool GetSettings(string path, string filename, ref byte[] data)
        {
            try
            {
                var file = Resolve(path, filename);
                lock (_lock)
                {
                    if (!File.Exists(file))
                        return false;

                    data = File.ReadAllBytes(file);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public uint SetSettings(string path, string filename, byte[] data)
        {
            try
            {
                var file = Resolve(path, filename);
                if (data == null || file == SettingsRoot)
                    return _FAILED;

                lock (_lock)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.WriteAllBytes(file, data);
                }
                return _OK;
            }
            catch (Exception)
            {
                return _FAILED;
            }
        }

        /// <summary>
        /// The save type only matters to the cloud copy; locally every setting is one file.
        /// </summary>
        public uint SetSettings(string path, string filename, byte[] data, SettingSaveTypeEnum saveType)
        {
            return SetSettings(path, filename, data);
        }

        /// <summary>
        /// A file that is not there counts as deleted.
        /// </summary>
        public uint DeleteSettings(string path, string filename)
        {
            try
            {
                var file = Resolve(path, filename);
                lock (_lock)
                {
                    if (File.Exists(file))
                        File.Delete(file);
                }
                return _OK;
            }
            catch (Exception)
            {
                return _FAILED;
            }
        }

        /// <summary>
        /// Deletes a folder below the account's root (never the root itself); a folder that is not
        /// there counts as deleted.
        /// </summary>
        public uint DeleteFolder(string path)
        {
            try
            {
                var folder = Resolve(path);
                if (folder == SettingsRoot)
                    return _FAILED;

                lock (_lock)
                {
                    if (Directory.Exists(folder))
                        Directory.Delete(folder, true);
                }
                return _OK;
            }
            catch (Exception)
            {
                return _FAILED;
            }
        }

        /// <summary>
        /// Adds the files matching searchPattern under path and its subfolders, each as a path
        /// relative to the account's root (what GetSettings takes back as folder plus file name).
        /// A folder that is not there holds no files.
        /// </summary>
        public bool GetSettingList(string path, string searchPattern, ref List<string> files)
        {
            try
            {
                if (files == null)
                    return false;

                var folder = Resolve(path);
                lock (_lock)
                {
                    if (!Directory.Exists(folder))
                        return true;

                    foreach (var file in Directory.GetFiles(folder, string.IsNullOrEmpty(searchPattern) ? "*" : searchPattern, SearchOption.AllDirectories))
                    {
                        files.Add(file.Substring(SettingsRoot.Length).TrimStart(Path.DirectorySeparatorChar));
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// There is only the local copy, so every source lists the same files: one entry per file.
        /// </summary>
        public List<SettingDefinitionInfo> GetSettingList(string path, SettingSourceEnum settingSource)
        {
            var files = new List<string>();
            GetSettingList(path, "*", ref files);
            return files.Select(x => new SettingDefinitionInfo()).ToList();
        }

        #endregion

        #region Sync

        public DateTime? GetLastSyncDate()
        {
            return _lastSync;
        }

        /// <summary>
        /// Nothing is kept anywhere but locally, so a sync ends at once with NoChanges.
        /// </summary>
        public void StartSync(string path)
        {
            _lastSync = DateTime.Now;
            OnSyncCompleteSR?.Invoke(SyncStatusEnum.NoChanges);
        }

        public void CancelSync()
        {
        }

        /// <summary>
        /// A sync never finds a conflict, so there is none to settle.
        /// </summary>
        public void ResolveConflict(DataSyncItemInfo item, SettingSourceEnum source)
        {
        }

        /// <summary>
        /// There is no server to take usage data.
        /// </summary>
        public BigDataPushStatusEnum PushBigData(List<string> dataFiles)
        {
            return BigDataPushStatusEnum.Failed;
        }

        #endregion

        #region Events

        public event OnLoginAccountsDelegate LoginComplete;
        public event OnLogoutAccountsDelegate LogoutStarted;
        public event OnLogoutAccountsDelegate LogoutComplete;
        public event OnLogoutAccountsDelegate PostLogoutComplete;
        public event OnUserSettingsChangedDelegate OnInitLoadUserSettings;
        public event OnUserSettingsChangedDelegate OnPreLoadUserSettings;
        public event OnUserSettingsChangedDelegate OnCompletedPreLoadUserSettings;
        public event OnUserSettingsChangedDelegate OnPostLoadUserSettings;
        public event OnUserSettingsChangedDelegate OnPostLoadUserSettingsSR;
        public event OnUserProfileLoadedDelegate OnUserProfileLoaded;
        public event OnSyncProgressDelegate OnSyncProgress;
        public event OnSyncCompleteDelegate OnSyncCompleteSR;

        #endregion

        /// <summary>
        /// Runs each handler of one load stage; a handler that throws is logged and does not keep
        /// the stage from the others or stop the later stages.
        /// </summary>
        private static void Raise(OnUserSettingsChangedDelegate stage, UserSettingsChangedEnum status)
        {
            foreach (OnUserSettingsChangedDelegate handler in stage?.GetInvocationList() ?? new Delegate[0])
            {
                try { handler(status); }
                catch (Exception e) { Trace.TraceError($"OfflineAccounts: {handler.Method.DeclaringType?.Name}.{handler.Method.Name} failed on {status}: {e.Message}"); }
            }
        }

        #region Paths

        /// <summary>
        /// Joins the settings path (backslash or slash separated, as the callers build it) and
        /// file name under the account's root; ".." and drive names inside it are refused. A full path
        /// is used as it is (the light pack manager writes its export folder under the system's
        /// temp folder this way).
        /// </summary>
        private string Resolve(string path, string filename = null)
        {
            if (path != null && Path.IsPathRooted(path))
                return filename == null ? path : Path.Combine(path, filename);
            var parts = new List<string>();
            foreach (var piece in new[] { path, filename })
            {
                if (piece == null)
                    continue;

                foreach (var part in piece.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (part == ".")
                        continue;
                    if (part == ".." || part.IndexOf(':') >= 0 || part.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                        throw new ArgumentException($"Settings path not allowed: {piece}");
                    parts.Add(part);
                }
            }

            return parts.Count == 0 ? SettingsRoot : Path.Combine(SettingsRoot, Path.Combine(parts.ToArray()));
        }

        private static string SafeName(string name)
        {
            var invalid = Path.GetInvalidFileNameChars();
            var safe = new string((name ?? string.Empty).Select(c => invalid.Contains(c) || c == '\\' || c == ':' ? '_' : c).ToArray());
            return string.IsNullOrWhiteSpace(safe) || safe.Trim('.').Length == 0 ? "default" : safe;
        }

        #endregion
    }
}
