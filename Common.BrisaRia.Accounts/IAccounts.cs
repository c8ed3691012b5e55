using System;
using System.Collections.Generic;
using Contract.Central;

namespace Common.BrisaRia.Accounts
{
    /// <summary>
    /// The BrisaRia account service as the service side sees it: sign-in state, the signed-in
    /// user's settings storage (files addressed by folder path and file name), settings sync, and
    /// the events raised around login, logout and each reload of the user's settings.
    /// Storage calls that return uint use 0 for success; the other codes are DeleteFolderError.
    /// </summary>
    public interface IAccounts
    {
        #region Sign-in

        /// <summary>
        /// True while a user is signed in.
        /// </summary>
        bool IsLoggedInUser();

        /// <summary>
        /// True while a user is signed in. With showLoginUI false (what every caller passes) this
        /// only queries the state and never shows the login UI.
        /// </summary>
        bool IsLoggedInUser(bool showLoginUI);

        /// <summary>
        /// Silent login with the stored credentials; the outcome arrives through LoginComplete.
        /// </summary>
        bool TryLogin();

        /// <summary>
        /// Shows the login UI to the user; the outcome arrives through LoginComplete.
        /// </summary>
        bool ShowLoginUI();

        /// <summary>
        /// Starts a logout; LogoutStarted, LogoutComplete and PostLogoutComplete follow.
        /// </summary>
        bool Logout();

        IxtelinUserInfo GetIxtelinUser();

        /// <summary>
        /// The user's avatar image bytes, or null when there is none.
        /// </summary>
        byte[] GetIxtelinUserAvatar();

        /// <summary>
        /// The name of the Windows user the account belongs to.
        /// </summary>
        string GetSystemUser();

        #endregion

        #region Settings storage

        /// <summary>
        /// Reads one settings file; data is replaced with its contents. False (or an empty array)
        /// when it does not exist.
        /// </summary>
        bool GetSettings(string path, string filename, ref byte[] data);

        /// <summary>
        /// Writes one settings file, creating the folder as needed; 0 on success.
        /// </summary>
        uint SetSettings(string path, string filename, byte[] data);

        /// <summary>
        /// Writes one settings file with the given save type; 0 on success.
        /// </summary>
        uint SetSettings(string path, string filename, byte[] data, SettingSaveTypeEnum saveType);

        /// <summary>
        /// Deletes one settings file; 0 on success.
        /// </summary>
        uint DeleteSettings(string path, string filename);

        /// <summary>
        /// Deletes a settings folder with everything in it; 0 on success, else a DeleteFolderError.
        /// </summary>
        uint DeleteFolder(string path);

        /// <summary>
        /// Adds to files the settings files under path whose names match searchPattern
        /// (e.g. "*.xml"); the list is not cleared first.
        /// </summary>
        bool GetSettingList(string path, string searchPattern, ref List<string> files);

        /// <summary>
        /// Lists the settings under path as kept by the given source.
        /// </summary>
        List<SettingDefinitionInfo> GetSettingList(string path, SettingSourceEnum settingSource);

        #endregion

        #region Sync

        /// <summary>
        /// When the settings were last synced; null when never.
        /// </summary>
        DateTime? GetLastSyncDate();

        /// <summary>
        /// Starts syncing the settings under path; progress and the outcome arrive through
        /// OnSyncProgress and OnSyncCompleteSR.
        /// </summary>
        void StartSync(string path);

        void CancelSync();

        /// <summary>
        /// Settles a sync conflict on item by keeping the copy from source.
        /// </summary>
        void ResolveConflict(DataSyncItemInfo item, SettingSourceEnum source);

        /// <summary>
        /// Uploads the given usage data files.
        /// </summary>
        BigDataPushStatusEnum PushBigData(List<string> dataFiles);

        #endregion

        #region Events

        event OnLoginAccountsDelegate LoginComplete;

        /// <summary>Raised before the user is logged out, while the account is still usable.</summary>
        event OnLogoutAccountsDelegate LogoutStarted;

        event OnLogoutAccountsDelegate LogoutComplete;

        /// <summary>Raised after every LogoutComplete handler has run.</summary>
        event OnLogoutAccountsDelegate PostLogoutComplete;

        /// <summary>First stage of a settings reload: caches are dropped.</summary>
        event OnUserSettingsChangedDelegate OnInitLoadUserSettings;

        /// <summary>Second stage: resolvers read the user's settings again.</summary>
        event OnUserSettingsChangedDelegate OnPreLoadUserSettings;

        /// <summary>Raised once every OnPreLoadUserSettings handler has run.</summary>
        event OnUserSettingsChangedDelegate OnCompletedPreLoadUserSettings;

        /// <summary>Last stage: the loaded settings are applied to the devices.</summary>
        event OnUserSettingsChangedDelegate OnPostLoadUserSettings;

        /// <summary>The same stage as OnPostLoadUserSettings, for the service's own relays (hubs, updates).</summary>
        event OnUserSettingsChangedDelegate OnPostLoadUserSettingsSR;

        event OnUserProfileLoadedDelegate OnUserProfileLoaded;

        event OnSyncProgressDelegate OnSyncProgress;

        /// <summary>Raised when a sync has ended, for the service's own relays (hubs).</summary>
        event OnSyncCompleteDelegate OnSyncCompleteSR;

        #endregion
    }
}
