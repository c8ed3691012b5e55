using Ixtelin.AccountManager;
using Contract.Common;
using Contract.GameManager;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// Settings shared across the app through one static instance; members marked NonSerialized
    /// hold state for the running session only.
    /// </summary>
    public class ApplicationSetting : ObservableObjectModel
    {
        /// <summary>
        /// A set of string properties that indicate to start Synapse and minimize at launch time.
        /// </summary>
        public string IsStartUp
        {
            // These flags are stored as the strings "1" and "0", not as bools, so comparisons must
            // use the same text.
            get;
            set;
        } = "1";

        /// <summary>
        /// A string property to indicate Whether the plugin images are updated or not.
        /// </summary>
        public string PluginImagesUpdated
        {
            get;
            set;
        } = "0";

        /// <summary>
        /// String property to indicate whether to show the welcome dialog or not.
        /// </summary>
        public string WelcomeDismiss
        {
            get;
            set;
        } = "0";

        /// <summary>
        /// The selected active profile.
        /// </summary>
        [NonSerialized]
        public Contract.Common.Profile ActiveProfile;

        /// <summary>
        /// A Device info property for the device to set scroller
        /// </summary>
        [NonSerialized]
        public DeviceInfo GetSetDeviceInfo;

        /// <summary>
        /// Gets or sets the feedback URL.
        /// </summary>
        public string FeedBackURL
        {
            get;
            set;
        } = "http://support.example/contact-us";

        /// <summary>
        /// Gets or sets the Selected Device property.
        /// </summary>
        [NonSerialized]
        public DeviceInfo MacroSelectedDevice;

        /// <summary>
        /// Gets or sets the double property for Application Main Window Width.
        /// </summary>
        public double MinimumAppWidth
        {
            get;
            set;
        } = 1356;

        /// <summary>
        /// Gets or sets the double property for Application Main Window Height.
        /// </summary>
        public double MinimumAppHeight
        {
            get;
            set;
        } = 763;

        /// <summary>
        /// Gets or sets the CurrentCulture property.
        /// </summary>
        public string CurrentCulture
        {
            // An empty culture makes MultiLanguageConverter skip loading a string table, and makes
            // Module treat the culture as non-English.
            get;
            set;
        } = "";

        /// <summary>
        /// Gets or sets the object CurrentCultureIndex property.
        /// </summary>
        public int CurrentCultureIndex
        {
            // A value of -1 means no language index has been chosen yet.
            get;
            set;
        } = -1;

        /// <summary>
        /// Gets or sets the sensitivity mode.
        /// </summary>
        public bool SensitivityMode
        {
            get;
            set;
        } = true;

        /// <summary>
        /// MacroCustomizeViewDataContext
        /// </summary>
        [NonSerialized]
        public object MacroCustomizeViewDataContext;

        /// <summary>
        /// Gets or sets the string property for Type.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the string property for DeviceId.
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// Gets or sets the int property for MinimumWidth.
        /// </summary>
        public int MinimumWidth { get; set; }

        /// <summary>
        /// Last set size of the application window.
        /// </summary>
        public double LastSetAppWidth { get; set; } = 1356;
        /// <summary>
        /// The default height is 765, which differs from the 763 minimum height.
        /// </summary>
        public double LastSetAppHeight { get; set; } = 765;

        /// <summary>
        /// Get or Set the Button Action string (Set, Map or Record)
        /// User when we want to differentiate the what is the action assigned to the macro (VK or Mouse) button 
        /// </summary>
        [NonSerialized]
        public string ButtonAction;

        /// <summary>
        /// Shared instance of the Application Setting
        /// </summary>
        public static ApplicationSetting _instance;

        /// <summary>
        /// Contain the Signature info of the game
        /// </summary>
        [NonSerialized]
        public GameSignatureInfo ObjGameSignatureInfo;

        /// <summary>
        /// Session-only device reference, excluded from serialization like the other device fields.
        /// </summary>
        [NonSerialized]
        public DeviceInfo CurrentDevice;

        /// <summary>
        /// IsBrightnessEnables - Check the brightness feature is suppoeted for the devices or not
        /// </summary>
        public uint IsBrightnessEnables { get; set; }


        /// <summary>
        /// Is Basic Mode is enable or not
        /// </summary>
        public bool IsBasicMode { get; set; }



        /// <summary>
        ///  It is used for load Basic and Advanced Page.
        /// </summary>
        public bool IsFromDashboard { get; set; }


        /// <summary>
        /// Get or set the Datacontext of Macro devices
        /// </summary>
        public object MacroDataContext { get; set; }


        /// <summary>
        /// Send the Id and name of thge macro to marco customization
        /// </summary>
        public string MacroName { get; set; }

        /// <summary>
        /// Guid.Empty is the default until a macro is chosen.
        /// </summary>
        public Guid MacroID { get; set; }

        /// <summary>
        /// Checks whether to add new LightPac
        /// </summary>
        public bool AddNewLightpac { get; set; }

        /// <summary>
        /// Selected LightPac is transfer to the next lightpac
        /// </summary>
        public Guid SelectedLightingPac
        {
            get;
            set;
        }

        /// <summary>
        /// Check whether the Synapse is uninstalled or not
        /// </summary>
        public bool IsUninstalled
        {
            get;
            set;
        } = false;

        /// <summary>
        /// Hide the link device popup. (Not all time if haven't logged in)
        /// </summary>
        public bool LinkDevicePopup
        {
            get;
            set;
        }

        /// <summary>
        /// ChromaAppsFilterValue - Popup ComboBox ChromaApps Filter Value
        /// User when Only assign default combobox value 
        /// </summary>
        public string ChromaAppsFilterValue { get; set; }

        /// <summary>
        /// Show Disabled Apps - Popup Chkbox Show Compatible Apps
        /// User when Only assign default combobox value 
        /// </summary>
        public bool ShowDisabledApps
        {
            get;
            set;
        } = true;

        /// <summary>
        /// Show Compatible Apps - Popup Chkbox Show Compatible Apps
        /// User when Only assign default combobox value 
        /// </summary>
        public bool ShowCompatibleApps
        {
            get;
            set;
        } = true;

        /// <summary>
        /// Calibration dialog Tells Whether the  calibration dialog is shown nor not
        /// </summary>
        public string CalibrationDismiss
        {
            get;
            set;
        } = "0";

        /// <summary>
        /// Minimize the App on Start up
        /// </summary>
        public bool MinimizeOnStartUp
        {
            get;
            set;
        } = true;

        /// <summary>
        /// Start the App on upstart up
        /// </summary>
        public bool StartOnStartUp
        {
            get;
            set;
        } = true;

        /// <summary>
        /// To evaluate if Dashboard Tutorial has been shown
        /// </summary>
        public string DashboardTutorialDismiss
        {
            get;
            set;
        } = "0";

        /// <summary>
        /// Hybrid storage 
        /// </summary>
        public bool IsHybridStorageFirstLoad
        {
            get;
            set;
        } = true;

        /// <summary>
        /// Hypershift tutorial
        /// </summary>
        public bool IsHypershiftFirstLoad
        {
            get;
            set;
        } = true;

        /// <summary>
        /// Lighting tutorial
        /// </summary>
        public bool IsAdvanceLightingTutorial
        {
            get;
            set;
        } = true;

        /// <summary>
        /// First load Synapse 3
        /// </summary>
        public bool IsFirstLoad
        {
            get;
            set;
        } = true;

        /// <summary>
        /// Wrist rest tutorial
        /// </summary>
        public bool IsWristRestFirstLoad
        {
            get;
            set;
        } = true;

        /// <summary>
        /// The default color for Cover Art in Swarm.
        /// </summary>
        public string CoverArtDefaultColor
        {
            get;
            set;
        } = "44D62C";

        /// <summary>
        /// Concurrent Dictionary for Assemblies
        /// </summary>
        [NonSerialized]
        public ConcurrentDictionary<string, Assembly> Assemblies = new ConcurrentDictionary<string, Assembly>();

        /// <summary>
        /// Checks if it's last maximized
        /// </summary>
        public bool IsLastMaximized { get; set; }

        /// <summary>
        /// Show Chroma Studio Tools
        /// </summary>
        public bool ShowChromaStudioTools { get; set; } = true;
        
        /// <summary>
        /// Indicate the system startup language.
        /// </summary>
        public string SystemStartUpLanguage { get; set; }

        /// <summary>
        /// Is Hue enabled?
        /// </summary>
        public bool IsLightingAdvance { get; set; } = true;

        /// <summary>
        /// Is chroma studio installed?
        /// </summary>
        public bool IsChromaStudioInstalled { get; set; } = true;
        /// <summary>
        /// Gets the Application setting instance.
        /// </summary>
        /// <returns>Returns the Contract.Common.ApplicationSetting object</returns>
        public static ApplicationSetting GetApplicationSettingInstance()
        {
            // No lock guards this check, so two threads arriving at the same time could each build
            // an instance and one would replace the other.
            if (_instance == null)
            {
                _instance = new ApplicationSetting();
                // These collections are created again even though the field initializers already
                // create them, so each field ends up holding a fresh empty object.
                _instance.PlugedDevices = new ThreadSafeObservableCollection<Device>();
                _instance.PlugedModuleDevices = new ThreadSafeObservableCollection<Device>();
                _instance.EnglishDictionary = new ConcurrentDictionary<string, string>();
                _instance.OthersDictionary = new ConcurrentDictionary<string, string>();
            }

            return _instance;
        }


        /// <summary>
        /// Gets or sets the PluggedDevices instance.
        /// </summary>
        [NonSerialized]
        public ThreadSafeObservableCollection<Device> PlugedDevices = new ThreadSafeObservableCollection<Device>();

        /// <summary>
        /// Gets or sets the PlugedModuleDevices instance.
        /// </summary>
        [NonSerialized]
        public ThreadSafeObservableCollection<Device> PlugedModuleDevices = new ThreadSafeObservableCollection<Device>();

        /// <summary>
        /// EnglishDictionary - Dictionary object contains English key value pair by getting localized module info
        /// </summary>
        [NonSerialized]
        public ConcurrentDictionary<string, string> EnglishDictionary = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// OthersDictionary - Dictionary object contains current selected language key value pair by getting localized module info
        /// </summary>
        [NonSerialized]
        public ConcurrentDictionary<string, string> OthersDictionary = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// OptionalAvailableModules - List of Modules object by getting the available module (not install) info manifest from updater
        /// </summary>
        [NonSerialized]
        public List<Module> OptionalAvailableModules = new List<Module>();

        /// <summary>
        /// OptionalInstalledModules - List of Modules object by getting the install module info manifest from updater
        /// </summary>
        [NonSerialized]
        public List<Module> OptionalInstalledModules = new List<Module>();
    }
}
