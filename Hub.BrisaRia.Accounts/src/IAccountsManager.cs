/*
 * Declares the calls AccountsHub forwards to the account service; in AccountsHubManager most
 * return false, an empty or null value, or a failure status when the service is missing.
 */
using System;
using System.Collections.Generic;
using Common.Internal;
using Contract.Central;

namespace Hub.BrisaRia.Accounts
{
    public interface IAccountsManager : IHubManager<AccountsHubManager>
    {
        bool Login();

        bool ShowLoginUI();

        bool IsLoggedInUser();

        bool Logout();

        IList<SettingDefinitionInfo> GetSettingList(string path, SettingSourceEnum settingSource);

        uint DeleteFolder(string path);

        /// <summary>
        /// The implementation skips this call while progress events report a sync still running,
        /// until a completion event clears that flag.
        /// </summary>
        void StartSync(string path);

        void CancelSync();

        BigDataPushStatusEnum PushBigData(List<string> dataFiles);

        DateTime? GetLastSync();

        void ResolveConflict(DataSyncItemInfo item, SettingSourceEnum source);

        byte[] GetIxtelinUserAvatar();

        IxtelinUserInfo GetIxtelinUser();

        string GetSystemUser();
    }
}
