using Contract.Central;

namespace Common.BrisaRia.Accounts
{
    /// <summary>
    /// Raised around a (re)load of the signed-in user's settings; status tells why they are loaded.
    /// </summary>
    public delegate void OnUserSettingsChangedDelegate(UserSettingsChangedEnum status);

    /// <summary>
    /// Raised when a login attempt has finished.
    /// </summary>
    public delegate void OnLoginAccountsDelegate(LoginAccountsEventArgs args);

    /// <summary>
    /// Raised at the stages of a logout.
    /// </summary>
    public delegate void OnLogoutAccountsDelegate(LogoutAccountsEventArgs args);

    /// <summary>
    /// Raised when the user's account profile (name, avatar) has been loaded.
    /// </summary>
    public delegate void OnUserProfileLoadedDelegate();

    /// <summary>
    /// Raised for each item while a settings sync runs.
    /// </summary>
    public delegate void OnSyncProgressDelegate(SyncProgressEventArgsInfo args);

    /// <summary>
    /// Raised once when a settings sync has ended, with its outcome.
    /// </summary>
    public delegate void OnSyncCompleteDelegate(SyncStatusEnum status);
}
