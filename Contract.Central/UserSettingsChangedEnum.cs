namespace Contract.Central
{
    /// <summary>
    /// Why the signed-in user's settings are being (re)loaded; passed to every
    /// On*LoadUserSettings handler so each one can skip the statuses it does not care about.
    /// </summary>
    public enum UserSettingsChangedEnum
    {
        /// <summary>A user signed in or the account changed; settings belong to that account.</summary>
        ACCOUNT = 0,

        /// <summary>The user signed out; handlers that push settings to devices skip this.</summary>
        AccountLogout = 1,

        /// <summary>Same status as AccountLogout, under the name some handlers use.</summary>
        LoggedOut = AccountLogout,

        /// <summary>The settings were reset to their defaults.</summary>
        Reset = 2,

        /// <summary>Settings are being updated in place; handlers that reapply effects skip this.</summary>
        UPDATING = 3,

        /// <summary>The update settings were loaded; the updates client may be created.</summary>
        UpdatesSet = 4,
    }
}
