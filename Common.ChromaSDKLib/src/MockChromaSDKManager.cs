/*
 * Keeps one in-memory ChromaSDK object, which the constructor seeds with global enable on and
 * three sample applications, and serves both manager interfaces from it. Setters change that
 * object and then raise events. Global and list changes raise pre-update, update and app-changed,
 * in that order, while per-app toggles raise only app-changed. Device queries combine the injected
 * devices and feature manager with each application's supported types. The lighting check,
 * polling-rate and path setters return true without changing state.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Internal;
using Contract.ChromaSDKLib;
using Common.Configurator;

namespace Common.ChromaSDKLib
{
    /// <summary>
    /// Both delegates take no arguments, so handlers receive no data with the call.
    /// </summary>
    public delegate void ChromaSDKAppChanged();

    public delegate void ChromaSDKUpdate();

    public class MockChromaSDKManager : IChromaSDKManager, IChromaLightingManager
    {
        /// <summary>
        /// Both dependencies are stored for GetSupportedChromaDevices only.
        /// </summary>
        public MockChromaSDKManager(IEnumerable<IDeviceInstance> deviceInstances, IFeatureManager featureManager)
        {
            _deviceInstances = deviceInstances;
            _featureManager = featureManager;
            _chromaSDK = new ChromaSDK();

            _chromaSDK.GlobalEnabled = true;

            ChromaApplication app1 = new ChromaApplication();
            app1.AppType = ApplicationType.Application;
            app1.Description = "Microsoft notepad application";
            app1.Developer = "Microsoft";
            app1.Enabled = true;
            app1.ExePath = @"C:\Windows\System32\notepad.exe";
            app1.Id = "notepad.exe";
            app1.Title = "Notepad";
            app1.WebSite = "www.yahoo.com";
            // Device types are stored as the enum's int values, which is the form
            // GetSupportedChromaDevices compares against.
            app1.SupportedDeviceTypes.Add((int) DeviceInstanceType.Keyboard);
            app1.SupportedDeviceTypes.Add((int) DeviceInstanceType.Mouse);

            ChromaApplication app2 = new ChromaApplication();
            app2.AppType = ApplicationType.Application;
            app2.Description = "Microsoft Calculator application";
            app2.Developer = "Microsoft";
            app2.Enabled = false;
            app2.ExePath = @"C:\Windows\System32\calc.exe";
            app2.Id = "calculator.exe";
            app2.Title = "Calculator";
            app2.WebSite = "www.microsoft.com";
            app2.SupportedDeviceTypes.Add((int) DeviceInstanceType.Keyboard);

            ChromaApplication app3 = new ChromaApplication();
            app3.AppType = ApplicationType.Application;
            app3.Description = "Command Prompt";
            app3.Developer = "Microsoft";
            app3.Enabled = true;
            app3.ExePath = @"C:\Windows\System32\cmd.exe";
            app3.Id = "cmd.exe";
            app3.Title = "Command Prompt";
            app3.WebSite = "www.microsoft.com";
            app3.SupportedDeviceTypes.Add((int) DeviceInstanceType.Mouse);

            _chromaSDK.ChromaApplications.Add(app1);
            _chromaSDK.ChromaApplications.Add(app2);
            _chromaSDK.ChromaApplications.Add(app3);
        }

        public event ChromaSDKAppChanged OnChromaSDKAppChangedEvent;

        public ChromaSDK GetChromaSDK()
        {
            return _chromaSDK;
        }

        public bool SetGlobalState(bool state)
        {
            _chromaSDK.GlobalEnabled = state;

            // The flag is already set when pre-update fires, so handlers see the new value.
            OnPreChromaSDKUpdateEvent?.Invoke();

            OnChromaSDKUpdateEvent?.Invoke();

            OnChromaSDKAppChangedEvent?.Invoke();

            return true;
        }

        public bool SetAppState(string applicationID, bool state)
        {
            // The Id match is exact and case-sensitive, and the scan stops at the first match. A
            // null applicationID matches nothing and returns false.
            for (int i = 0; i < _chromaSDK.ChromaApplications.Count; i++)
                if (_chromaSDK.ChromaApplications[i].Id.Equals(applicationID))
                {
                    _chromaSDK.ChromaApplications[i].Enabled = state;
                    OnChromaSDKAppChangedEvent?.Invoke();
                    return true;
                }

            return false;
        }

        public bool SetApplicationList(List<string> appList)
        {
            // Every id is checked before anything changes, so ["cmd.exe", "x.exe"] returns false
            // and removes nothing.
            foreach (string appid in appList)
            {
                ChromaApplication app = _chromaSDK.ChromaApplications.Find(x => x.Id == appid);
                if (app == null)
                    return false;
            }

            // Join keeps appList's order and drops applications that are not named. For example,
            // ["cmd.exe","notepad.exe"] leaves cmd then notepad and removes calculator. A repeated
            // id gives a repeated entry, and an empty list clears all applications.
            var enabledlist = appList.Join(_chromaSDK.ChromaApplications, i => i, o => o.Id, (i, o) => o);
            _chromaSDK.ChromaApplications = new List<ChromaApplication>(enabledlist);

            OnPreChromaSDKUpdateEvent?.Invoke();

            OnChromaSDKUpdateEvent?.Invoke();

            OnChromaSDKAppChangedEvent?.Invoke();

            return true;
        }

        /// <summary>
        /// Both overloads ignore their arguments.
        /// </summary>
        public bool IsSynapseLightingEnabled(uint pid, bool bSkipLogin)
        {
            return true;
        }

        public bool IsSynapseLightingEnabled(bool bSkipLogin)
        {
            return true;
        }

        public bool SetPollingrate(uint pid, uint pollingrate)
        {
            return true;
        }

        /// <summary>
        /// A device is listed only when it has the ChromaSDK feature for its product id and the
        /// application supports its type. For example, calculator.exe gets only keyboards. An
        /// unknown application id gives an empty list.
        /// </summary>
        public List<string> GetSupportedChromaDevices(string applicationID)
        {
            List<string> deviceNames = new List<string>();

            foreach (var device in _deviceInstances)
            {
                if (_featureManager.HasFeature(device.Product_ID, ChromaSDK._id))
                {
                    var deviceType = (int)device.Type;

                    var app =
                        _chromaSDK.ChromaApplications.FirstOrDefault(x => x.Id == applicationID);
                    if ((app != null) && (app.SupportedDeviceTypes.Contains(deviceType)))
                    {
                        deviceNames.Add(device.Name);
                    }
                }
            }

            return deviceNames;
        }

        public bool SetZentevikHuePath(string path)
        {
            return true;
        }

        public event ChromaSDKUpdate OnPreChromaSDKUpdateEvent;

        public event ChromaSDKUpdate OnChromaSDKUpdateEvent;

        private ChromaSDK _chromaSDK;

        private readonly IEnumerable<IDeviceInstance> _deviceInstances;
        private readonly IFeatureManager _featureManager;
    }
}
