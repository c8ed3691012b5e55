/*
 * Holds one updater module as a bindable model, and each property setter raises a change
 * notification for the views. There are three ways to build it. The parameterless constructor
 * gives empty defaults. The update-module constructor pulls localized text, a themed icon and the
 * download status from the updater, and fills in a fallback link and precondition text. The
 * installed-module constructor takes its display name from the localized dictionaries kept on the
 * shared ApplicationSetting instance.
 */
using Contract.GameManager;
using System;
using System.Linq;

namespace Ixtelin.Welbevia.Common
{
    public class Module : ObservableObjectModel
    {
        #region properties
        private string _name;
        /// <summary>
        /// Module name
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }
        private string _displayName;
        /// <summary>
        /// Module DisplayName
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                OnPropertyChanged("DisplayName");
            }
        }
        private string _description;
        /// <summary>
        /// Module description
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        private string _additionalDescription;
        /// <summary>
        /// Module additional description
        /// </summary>
        public string AdditionalDescription
        {
            get { return _additionalDescription; }
            set
            {
                _additionalDescription = value;
                OnPropertyChanged("AdditionalDescription");
            }
        }


        private string _preCondition;
        /// <summary>
        /// Module pre condition
        /// </summary>
        public string PreCondition
        {
            get { return _preCondition; }
            set
            {
                _preCondition = value;
                OnPropertyChanged("PreCondition");
            }
        }

        private string _urlLink;
        /// <summary>
        /// Module URLLink
        /// </summary>
        public string URLLink
        {
            get { return _urlLink; }
            set
            {
                _urlLink = value;
                OnPropertyChanged("URLLink");
            }
        }
        private string _imageUrl;
        /// <summary>
        /// Module ImageUrl
        /// </summary>
        public string ImageUrl
        {
            get { return _imageUrl; }
            set
            {
                _imageUrl = value;
                OnPropertyChanged("ImageUrl");
            }
        }

        private string _size;
        /// <summary>
        /// Module Size
        /// </summary>
        public string Size
        {
            get { return _size; }
            set
            {
                _size = value;
                OnPropertyChanged("Size");
            }
        }

        private string _bytesReceived;
        /// <summary>
        /// Module BytesReceived
        /// </summary>
        public string BytesReceived
        {
            get { return _bytesReceived; }
            set
            {
                _bytesReceived = value;
                OnPropertyChanged("BytesReceived");
                // Setting the received byte count also raises a notification for IsDownloaded,
                // though the stored download flag itself is not changed here.
                OnPropertyChanged("IsDownloaded");
            }
        }
        private bool _isProcessing;
        /// <summary>
        /// IsProcessing to check downloading of module is processing or not
        /// </summary>
        public bool IsProcessing
        {
            get { return _isProcessing; }
            set
            {
                _isProcessing = value;
                OnPropertyChanged("IsProcessing");
            }
        }
        private bool _isDownloaded;
        /// <summary>
        /// IsDownloaded to check downloading of module is Downloaded or not
        /// </summary>
        public bool IsDownloaded
        {
            get
            {
                return _isDownloaded;
            }
            set { _isDownloaded = value; OnPropertyChanged("IsDownloaded"); }
        }
        private int _progress;
        /// <summary>
        /// Property used to specify the download progress for each module.
        /// </summary>
        public int Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                OnPropertyChanged("Progress");
            }
        }
        #endregion

        #region private variables

        /// <summary>
        /// Each Module builds its own account manager client. Only the update-module constructor
        /// uses it, to read the current UI theme for the icon lookup.
        /// </summary>
        private AccountManager.AccountManagerClient _client =new Ixtelin.AccountManager.AccountManagerClient(string.Empty,string.Empty);
        #endregion
        #region Constructor
        /// <summary>
        /// The other constructors chain to this one first. It leaves strings empty rather than
        /// null, except _displayName, which stays null, and the received byte count starts at "0".
        /// </summary>
        public Module()
        {
            _name = string.Empty;
            _description = string.Empty;
            _urlLink = string.Empty;
            _size = string.Empty;
            _isProcessing = false;
            _imageUrl = string.Empty;
            _description = string.Empty;
            _progress = 0;
            _bytesReceived = "0";
            _additionalDescription = string.Empty;
            _preCondition = string.Empty;
        }
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="module">update module</param>
        public Module(Updater.UpdateModule module) : this()
        {
            _name = module.Name;
            // The same language code is passed when reading the display name, description,
            // additional description and precondition, so all of them come from one language.
            _displayName = module.GetLocalizedDisplayName(UtilityFunctions.GetNatashaLanguageCode());
            _description = module.GetDescription(UtilityFunctions.GetNatashaLanguageCode());
            _urlLink = module.MarketingUrl;
            _size = module.DisplaySize;
            _isProcessing = false;
            // The theme name is the ToString of GetUITheme, and the same name is used for both the
            // cached icon and the icon source.
            string imageUrl = module.GetIconCache(_client.GetUITheme().ToString());
            // A cached icon is used only when its path is non-empty and the file exists on disk.
            // Otherwise the icon source for the same theme replaces it.
            if (!string.IsNullOrEmpty(imageUrl) && System.IO.File.Exists(imageUrl))
            {

            }
            else
            {
                imageUrl = module.GetIconSource(_client.GetUITheme().ToString());
            }
            _imageUrl = imageUrl;
            // The module counts as downloaded only when the updater status is exactly Downloaded.
            // Any other status leaves it false.
            _isDownloaded = module.Status == Updater.UpdateStatus.Downloaded;
            _additionalDescription = module.GetAdditionalDescription(UtilityFunctions.GetNatashaLanguageCode());
            _preCondition = module.GetPreCondition(UtilityFunctions.GetNatashaLanguageCode());  
            // A module without a marketing URL still gets a link, so a view bound to URLLink never
            // receives an empty string from this constructor.
            if(string.IsNullOrEmpty(_urlLink))
            {
                _urlLink = "https://www.vendor.example/sg-en";
            }
            // When the manifest has no precondition, this placeholder text is shown instead.
            if (string.IsNullOrEmpty(_preCondition))
            {
                _preCondition = "Please specify the precondition to install this module in manifest file and upload to server";
            }
        }

        public Module(Updater.InstalledModule module) : this()
        {
            _name = module.Name;
            // ApplicationSetting._instance must already be created through
            // GetApplicationSettingInstance, or this line throws. CurrentCulture defaults to an
            // empty string, and that is not "en-US", so until a culture is set the
            // OthersDictionary branch is taken.
            if (ApplicationSetting._instance.CurrentCulture != "en-US")
            {
                // The key is the upper-cased module name, for example "Macro" becomes "MACRO".
                // When no key matches, FirstOrDefault returns a pair whose Value is null, so
                // _displayName ends up null. A found name is also upper-cased.
                _displayName = ApplicationSetting._instance.OthersDictionary.FirstOrDefault(x => x.Key == _name.ToUpper()).Value?.ToString()?.ToUpper();
            }
            else
            {
                _displayName = ApplicationSetting._instance.EnglishDictionary.FirstOrDefault(x => x.Key == _name.ToUpper()).Value?.ToString()?.ToUpper();
            }
            // When the lookup finds nothing or finds an empty string, the installed module's own
            // display name is used as-is, without upper-casing.
            if (string.IsNullOrEmpty(_displayName))
            {
                _displayName = module.DisplayName;
            }
            _description = string.Empty;
            _urlLink = string.Empty;
            _size = string.Empty;
            _isProcessing = false;
            // Installed modules get a null image URL, not the empty string that the parameterless
            // constructor sets.
            _imageUrl = null;
            _description = string.Empty;

        }
        #endregion
        #region methods
        public override string ToString()
        {
            // The result has two lines, "Name: …" and "DisplayName: …", and each line ends with a
            // newline.
            return "Name: " + Name + Environment.NewLine + "DisplayName: " + DisplayName + Environment.NewLine ;
        }
        #endregion
    }

}
