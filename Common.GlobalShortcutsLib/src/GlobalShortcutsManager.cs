using System;
using System.Collections.Generic;
using System.Linq;
using Common.DeviceCallbacks;
using Common.Internal;
using Common.BrisaRia.Accounts;
using Contract.Central;
using Contract.GlobalShortcutsLib;
using Contract.MappingsLib;

namespace Common.GlobalShortcutsLib
{
    /// <summary>
    /// Keeps the global shortcuts in the storage resolver and registers their mappings' actions
    /// with the callback manager: each one added or updated at once, all of them again once the
    /// user's settings are loaded. Built once by the container, so it subscribes once.
    /// </summary>
    public class GlobalShortcutsManager : IGlobalShortcutsManager
    {
        //---  --     -  -   -     Fields/Properties      -   -   -  --  ---//

        private readonly ITextLogger _logger;
        private readonly IAccounts _accounts;
        private readonly IMappingCallbackManager _cbManager;
        private readonly IDataGlobalShortcuts _data;
        
        //---  --     -  -   -      Constructors      -   -   -  --  ---//

        public GlobalShortcutsManager(ITextLogger logger, IAccounts accounts, IMappingCallbackManager cbManager, IDataGlobalShortcuts data)
        {
            _logger = logger;
            _accounts = accounts;
            _cbManager = cbManager;
            _data = data;

            _accounts.OnPostLoadUserSettings += _accounts_OnCompletePostLoadUserSettings;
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
            return _data.Add(shortcut) && _cbManager.Register(new List<Mapping> { shortcut.Mapping });
        }

        public bool Delete(GlobalShortcut shortcut)
        {
            return _data.Delete(shortcut);
        }

        /// <summary>
        /// The collection is passed by ref so an implementation may replace the caller's reference
        /// rather than only fill it.
        /// </summary>
        public bool Get(ref GlobalShortcuts shortcuts)
        {
            return _data.Get(ref shortcuts);
        }

        public bool Update(Guid id, GlobalShortcut updatedShortcut)
        {
            return _data.Update(id, updatedShortcut) && _cbManager.Register(new List<Mapping> { updatedShortcut.Mapping });
        }

        public bool RefreshGlobalShortcuts()
        {
            var shortcuts = new GlobalShortcuts();
            return _data.Get(ref shortcuts) && _cbManager.Register(shortcuts.GlobalShortcutList.Select(x => x.Mapping).ToList());
        }
    }
}
