/*
 * Holds the descriptive and display state of one Chroma application as properties, each backed by
 * a private field. Every setter follows one pattern. It compares the incoming value with the
 * stored one and does nothing when they are equal. Otherwise it stores the value and passes the
 * property name with the old and new values to OnPropertyChanged from the base class. The
 * constructor sets the strings to empty, the flags to false, the index to zero and the device list
 * to a new empty list, so a fresh instance returns no null from those properties.
 */
using System;
using System.Collections.Generic;
using Contract.ChromaSDKLib;
using Ixtelin.Welbevia.Common;
using System.Windows.Media;

namespace Ixtelin.Welbevia.Model
{
    public class ChromaApp : ObservableObjectModel
    {
        /// <summary>
        /// AppType, AppLogo and AppColor are not set here, so a new instance has the enum's zero
        /// value, a null logo and a Color whose channels are all zero.
        /// </summary>
        public ChromaApp()
        {
            
            index = 0;
            description = string.Empty;
            developer = string.Empty;
            enabled = false;
            exePath = string.Empty;
            id = string.Empty;
            supportedDeviceTypes = new List<string>();
            title = string.Empty;
            webSite = string.Empty;
            isSelected = false;
        }

        public ApplicationType AppType
        {
            get { return appType; }
            set
            {
                // The equality guard stops a repeated assignment of the same value from producing
                // a change notification. The old value is captured before the field is overwritten
                // so both values can be reported.
                if (appType != value)
                {
                    ApplicationType oldsent = appType;
                    appType = value;
                    OnPropertyChanged("AppType", oldsent, value);
                }
            }
        }
        public int Index
        {
            get { return index; }
            set
            {
                if (index != value)
                {
                    int oldsent = index;
                    index = value;
                    OnPropertyChanged("Index", oldsent, value);
                }
            }
        }
        public string Description
        {
            get { return description; }
            set
            {
                // Strings compare by content, so assigning an equal string held in a different
                // instance raises no notification.
                if (description != value)
                {
                    string oldsent = description;
                    description = value;
                    OnPropertyChanged("Description", oldsent, value);
                }
            }
        }
        public string Developer
        {
            get { return developer; }
            set
            {
                if (developer != value)
                {
                    string oldsent = developer;
                    developer = value;
                    OnPropertyChanged("Developer", oldsent, value);
                }
            }
        }
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                // Enabled and IsSelected are separate flags, and changing one never touches the
                // other.
                if (enabled != value)
                {
                    bool oldsent = enabled;
                    enabled = value;
                    OnPropertyChanged("Enabled", oldsent, value);
                }
            }
        }
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    bool oldsent = isSelected;
                    isSelected = value;
                    OnPropertyChanged("IsSelected", oldsent, value);
                }
            }
        }
        public string ExePath
        {
            get { return exePath; }
            set
            {
                if (exePath != value)
                {
                    string oldsent = exePath;
                    exePath = value;
                    OnPropertyChanged("ExePath", oldsent, value);
                }
            }
        }
        public string Id
        {
            get { return id; }
            set
            {
                if (id != value)
                {
                    string oldsent = id;
                    id = value;
                    OnPropertyChanged("Id", oldsent, value);
                }
            }
        }
        public List<string> SupportedDeviceTypes
        {
            get { return supportedDeviceTypes; }
            set
            {
                // Lists compare by reference here. Adding or removing items in the existing list
                // raises nothing, and only assigning a different list instance notifies.
                if (supportedDeviceTypes != value)
                {
                    List<string> oldsent = supportedDeviceTypes;
                    supportedDeviceTypes = value;
                    OnPropertyChanged("SupportedDeviceTypes", oldsent, value);
                }
            }
        }
        public string Title
        {
            get { return title; }
            set
            {
                if (title != value)
                {
                    string oldsent = title;
                    title = value;
                    OnPropertyChanged("Title", oldsent, value);
                }
            }
        }
        public string WebSite
        {
            get { return webSite; }
            set
            {
                if (webSite != value)
                {
                    string oldsent = webSite;
                    webSite = value;
                    OnPropertyChanged("WebSite", oldsent, value);
                }
            }
        }
        public Color AppColor
        {
            get
            {
                return appColor;
            }
            set
            {
                // Color is a value type, so this check compares its components rather than
                // identity. Assigning a color with the same channel values is ignored.
                if (appColor != value)
                {
                    Color oldsent = appColor;
                    appColor = value;
                    OnPropertyChanged("AppColor", oldsent, value);
                }
            }
        }
        /// <summary>
        /// AppLogo stays null until something assigns it, so callers and bindings have to handle a
        /// missing logo.
        /// </summary>
        public ImageSource AppLogo
        {
            get { return applogo; }
            set
            {
                if (applogo != value)
                {
                    ImageSource oldsent = applogo;
                    applogo = value;
                    OnPropertyChanged("AppLogo", oldsent, value);
                }
            }
        }

        /// <summary>
        /// Only the property setters write these fields outside the constructor, which is what
        /// keeps every later change reported through OnPropertyChanged.
        /// </summary>
        private int index;
        private ApplicationType appType;
        private string description;
        private string developer;
        private bool enabled;
        private string exePath;
        private string id;
        private List<string> supportedDeviceTypes;
        private string title;
        private string webSite;
        private bool isSelected;
        private ImageSource applogo;
        private Color appColor;
    }
}
