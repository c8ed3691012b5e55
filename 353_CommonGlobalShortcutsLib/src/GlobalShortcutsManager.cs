using System;
using Common.DeviceCallbacks;
using Common.Internal;
using Common.BrisaRia.Accounts;
using Contract.Central;
using Contract.GlobalShortcutsLib;

namespace Common.GlobalShortcutsLib
{
    /// <summary>
    /// Built once by the container, so the injected logger, accounts and callback manager live as
    /// long as the container does.
    /// </summary>
    public class GlobalShortcutsManager : IGlobalShortcutsManager
    {
        //---  --     -  -   -     Fields/Properties      -   -   -  --  ---//

        private readonly ITextLogger _logger;
        private readonly IAccounts _accounts;
        private readonly IMappingCallbackManager _cbManager;
        
        //---  --     -  -   -      Constructors      -   -   -  --  ---//

        public GlobalShortcutsManager(ITextLogger logger, IAccounts accounts, IMappingCallbackManager cbManager)
        {
            _logger = logger;
            _accounts = accounts;
            _cbManager = cbManager;
        }

        //---  --     -  -   -      Callbacks      -   -   -  --  ---//

        private void _accounts_OnCompletePostLoadUserSettings(UserSettingsChangedEnum status)
        {
            // Refresh runs after user settings finish post-loading, whatever status value is
            // passed in.
            RefreshGlobalShortcuts();
        }

        //---  --     -  -   -      Methods      -   -   -  --  ---//
        
        public bool Add(GlobalShortcut shortcut)
        {
            return false;
        }

        public bool Delete(GlobalShortcut shortcut)
        {
            return false;
        }

        /// <summary>
        /// The collection is passed by ref so an implementation may replace the caller's reference
        /// rather than only fill it.
        /// </summary>
        public bool Get(ref GlobalShortcuts shortcuts)
        {
            return false;
        }

        public bool Update(Guid id, GlobalShortcut updatedShortcut)
        {
            return false;
        }

        public bool RefreshGlobalShortcuts()
        {
            return false;
        }
    }
}
