/*
 * Keeps one global settings object in sync with server storage: it is read again each time the
 * accounts service raises its pre-load event, and written back when the Chroma Studio flag is set.
 * The object sits in a static field, so every instance sees the same value, and it stays null
 * until the first event arrives.
 */
#region API

using System.Reflection;
using Common.Internal;
using Common.BrisaRia.Accounts;
using Common.Storage;

using Contract.Central;
using Contract.UISettingsLib;

using SimpleInjector;
using SimpleInjector.Packaging;

namespace Common.GlobalAppSettingsLib {

    public interface IGlobalAppSettings {
        GlobalAppSettings GlobalSetting { get; }
        bool SetEnableChromaStudio(bool value);
    }
}

#endregion Api

#region Implementation

namespace Common.GlobalAppSettingsLib {

    public class GlobalAppSettingsManager : IGlobalAppSettings {
        private readonly ITextLogger _logger;
        private readonly IServerWriter _serverStorage;
        private Utility _util;
        private readonly IAccounts _account;

        public GlobalAppSettings GlobalSetting { get { return _setting; } }
        /// <summary>
        /// Static, so a reload from any instance replaces the value for all of them.
        /// </summary>
        private static GlobalAppSettings _setting;

        public GlobalAppSettingsManager(ITextLogger logger, IServerWriter serverStorage, Utility util, IAccounts account) {
            this._logger = logger;
            this._serverStorage = serverStorage;
            this._util = util;
            this._account = account;
            _account.OnPreLoadUserSettings += new OnUserSettingsChangedDelegate(_account_OnPreLoadUserSettings);
        }

        void _account_OnPreLoadUserSettings(UserSettingsChangedEnum status) {
            InitializeSettings();
        }

        /// <summary>
        /// When no storage writer is present, this returns early and leaves any earlier value, or
        /// null, in place.
        /// </summary>
        private void InitializeSettings() {
            if (_serverStorage == null)
                return;

            _setting = new GlobalAppSettings();
            // Read fills _setting through the ref argument; if it fails, a fresh default replaces
            // whatever was partly read.
            if (!_serverStorage.Read(_util.GetAppSettings(), _util.GetAppSettingsFileName(), ref _setting)) {
                _setting = new GlobalAppSettings();
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, "Error while reading global setting"));
            }
        }

        /// <summary>
        /// Returns false only before the first load; a failed write is logged but still returns
        /// true, and the flag keeps its new value in memory.
        /// </summary>
        public bool SetEnableChromaStudio(bool value) {
            if (_setting == null)
                return false;

            _setting.IsChromaStudioEnabled = value;
            if (!_serverStorage.Write(_util.GetAppSettings(), _util.GetAppSettingsFileName(), _setting)) {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, "Error while writing global setting"));
            }
            return true;
        }
    }

    public class GlobalAppSettingsManagerPackage : IPackage {

        public void RegisterServices(Container container) {
            container.Register<IGlobalAppSettings, GlobalAppSettingsManager>(Lifestyle.Singleton);
        }
    }
}

#endregion Implementation
