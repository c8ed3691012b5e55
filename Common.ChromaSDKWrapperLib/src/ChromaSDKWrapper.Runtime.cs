using Common.BrisaRia.Accounts;
using Common.ChromaSDKLib;
using Common.Configurator;
using Common.Internal;
using Contract.ChromaSDKLib;
using RzAPIChromaSDK;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Common.ChromaSDKWrapperLib
{
    /// <summary>
    /// The other half of the wrapper: it opens the Chroma SDK runtime (RzAPIChromaSDK), keeps
    /// _chromaSDK in step with the runtime's application list and forwards the setters to it.
    /// </summary>
    public partial class ChromaSDKWrapper
    {
        private readonly object _sync = new object();

        public ChromaSDKWrapper(ITextLogger logger, IFeatureManager featureManager, IConfiguratorManager configManager, IAccounts accounts, IEnumerable<IDeviceInstance> deviceInstances)
        {
            _logger = logger;
            _featureManager = featureManager;
            _configManager = configManager;
            _accounts = accounts;
            _deviceInstances = deviceInstances;
            _chromaSDK = new ChromaSDK();
            _activeDevice = new HashSet<int>();
            _module = IntPtr.Zero;

            try
            {
                if (ChromaSDKAPI.Init() != ChromaSDKAPI.RZRESULT_SUCCESS)
                {
                    _logger.Error("ChromaSDK: Init failed.");
                    return;
                }

                // The delegate stays in _managedCB for as long as the runtime may call it.
                unsafe
                {
                    _managedCB = new ChromaSDKDelegate(ChromaCallback);
                }
                if (ChromaSDKAPI.RegEventNotification(OnEventNotification) != ChromaSDKAPI.RZRESULT_SUCCESS)
                {
                    _logger.Error("ChromaSDK: RegEventNotification failed.");
                }

                _bInit = true;
                RefreshAppList();
                _logger.Info("ChromaSDK: initialized with {0} application(s).", _chromaSDK.ChromaApplications.Count);
            }
            catch (Exception ex)
            {
                // Without the runtime the wrapper stays uninitialized: queries return null and
                // setters false.
                _bInit = false;
                _logger.Error("ChromaSDK: {0}", ex.Message);
            }
        }

        private unsafe int OnEventNotification(uint type, IntPtr data)
        {
            ChromaSDKDelegate callback = _managedCB;
            return callback != null ? callback(type, data.ToPointer()) : 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool SetGlobalState([MarshalAs(UnmanagedType.U1)] bool state)
        {
            if (!_bInit)
            {
                return false;
            }

            if (ChromaSDKAPI.Enable(null, state) != ChromaSDKAPI.RZRESULT_SUCCESS)
            {
                _logger.Error("ChromaSDK: failed to set global state {0}.", state);
                return false;
            }

            RefreshAppList();

            raise_OnPreChromaSDKUpdateEvent();
            raise_OnChromaSDKUpdateEvent();
            raise_OnChromaSDKAppChangedEvent();
            return true;
        }

        /// <summary>
        /// An id the runtime does not list returns false and raises nothing.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool SetAppState(string applicationID, [MarshalAs(UnmanagedType.U1)] bool state)
        {
            if (!_bInit || applicationID == null)
            {
                return false;
            }

            if (_chromaSDK.ChromaApplications.FindIndex(new FindIDPredicate(applicationID).Matched) < 0)
            {
                _logger.Error("ChromaSDK: unknown application {0}.", applicationID);
                return false;
            }

            if (ChromaSDKAPI.Enable(applicationID, state) != ChromaSDKAPI.RZRESULT_SUCCESS)
            {
                _logger.Error("ChromaSDK: failed to set state of {0}.", applicationID);
                return false;
            }

            RefreshAppList();

            raise_OnChromaSDKAppChangedEvent();
            return true;
        }

        /// <summary>
        /// Sets the priority order of the applications. Any unknown id rejects the whole list
        /// before anything changes.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool SetApplicationList(List<string> appList)
        {
            if (!_bInit || appList == null)
            {
                return false;
            }

            foreach (string id in appList)
            {
                if (id == null || _chromaSDK.ChromaApplications.FindIndex(new FindIDPredicate(id).Matched) < 0)
                {
                    _logger.Error("ChromaSDK: unknown application {0} in list.", id);
                    return false;
                }
            }

            if (ChromaSDKAPI.SetAppList(appList.ToArray()) != ChromaSDKAPI.RZRESULT_SUCCESS)
            {
                _logger.Error("ChromaSDK: failed to set application list.");
                return false;
            }

            RefreshAppList();

            raise_OnPreChromaSDKUpdateEvent();
            raise_OnChromaSDKUpdateEvent();
            raise_OnChromaSDKAppChangedEvent();
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool SetPollingrate(uint pid, uint pollingrate)
        {
            if (!_bInit)
            {
                return false;
            }

            return ChromaSDKAPI.SetAttribute(pid, ChromaSDKAPI.ATTRIBUTE_POLLINGRATE, pollingrate) == ChromaSDKAPI.RZRESULT_SUCCESS;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool SetZentevikHuePath(string path)
        {
            if (!_bInit || path == null)
            {
                return false;
            }

            return ChromaSDKAPI.SetZentevikHue(path) == ChromaSDKAPI.RZRESULT_SUCCESS;
        }

        /// <summary>
        /// Reads the runtime's application list into _chromaSDK in priority order, and collects in
        /// _activeDevice the device types that an enabled, running application drives while the
        /// global switch is on.
        /// </summary>
        protected virtual void RefreshAppList()
        {
            if (!_bInit)
            {
                return;
            }

            lock (_sync)
            {
                ChromaSDKAPI.UpdateAppList();

                bool globalEnabled;
                ChromaSDKAPI.IsEnabled(null, out globalEnabled);

                int count;
                if (ChromaSDKAPI.GetNumApps(out count) != ChromaSDKAPI.RZRESULT_SUCCESS)
                {
                    count = 0;
                }

                var applications = new List<ChromaApplication>();
                var activeDevice = new HashSet<int>();
                for (int i = 0; i < count; i++)
                {
                    string id;
                    if (ChromaSDKAPI.GetApp(i, out id) != ChromaSDKAPI.RZRESULT_SUCCESS || id == null)
                    {
                        continue;
                    }

                    var app = new ChromaApplication();
                    app.Id = id;

                    bool enabled;
                    ChromaSDKAPI.IsEnabled(id, out enabled);
                    app.Enabled = enabled;

                    string text;
                    if (ChromaSDKAPI.GetAppPath(id, out text) == ChromaSDKAPI.RZRESULT_SUCCESS) app.ExePath = text ?? string.Empty;
                    if (ChromaSDKAPI.GetTitle(id, out text) == ChromaSDKAPI.RZRESULT_SUCCESS) app.Title = text ?? string.Empty;
                    if (ChromaSDKAPI.GetDescription(id, out text) == ChromaSDKAPI.RZRESULT_SUCCESS) app.Description = text ?? string.Empty;
                    if (ChromaSDKAPI.GetAuthor(id, out text) == ChromaSDKAPI.RZRESULT_SUCCESS) app.Developer = text ?? string.Empty;
                    if (ChromaSDKAPI.GetContact(id, out text) == ChromaSDKAPI.RZRESULT_SUCCESS) app.WebSite = text ?? string.Empty;

                    int category;
                    if (ChromaSDKAPI.GetCategory(id, out category) == ChromaSDKAPI.RZRESULT_SUCCESS)
                    {
                        app.AppType = category == ChromaSDKAPI.CATEGORY_GAME ? ApplicationType.Game
                            : category == ChromaSDKAPI.CATEGORY_APPLICATION ? ApplicationType.Application
                            : ApplicationType.Invalid;
                    }

                    int[] deviceTypes;
                    if (ChromaSDKAPI.GetDeviceSupported(id, out deviceTypes) == ChromaSDKAPI.RZRESULT_SUCCESS && deviceTypes != null)
                    {
                        app.SupportedDeviceTypes.AddRange(deviceTypes);
                    }

                    bool running;
                    ChromaSDKAPI.IsRunning(id, out running);
                    if (globalEnabled && enabled && running)
                    {
                        activeDevice.UnionWith(app.SupportedDeviceTypes);
                    }

                    applications.Add(app);
                }

                _chromaSDK.GlobalEnabled = globalEnabled;
                _chromaSDK.ChromaApplications = applications;
                _activeDevice = activeDevice;
            }
        }

        /// <summary>
        /// Stops the notifications and closes the runtime; afterwards the wrapper answers as
        /// uninitialized.
        /// </summary>
        protected virtual void ReleaseResources()
        {
            if (!_bInit)
            {
                return;
            }

            _bInit = false;
            try
            {
                ChromaSDKAPI.UnregEventNotification();
                ChromaSDKAPI.UnInit();
            }
            catch (Exception ex)
            {
                _logger.Error("ChromaSDK: {0}", ex.Message);
            }
            _managedCB = null;
        }
    }
}
