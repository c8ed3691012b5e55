/*
 * Models one device profile for display. It bundles a device Profile, its name, a list of button
 * groups and sub-models for gaming mode, function keys, lighting and brightness, plus dual-mode
 * and top-view flags. The constructor fills each part with a fresh default. It then loads the
 * button groups from a JSON text file next to the executing assembly, chosen by the current
 * device's layout. Any failure in that load is swallowed. The setters share one pattern: compare,
 * store, then notify with the old and new values. The DeviceProfile setter also updates
 * ProfileNameLocal.
 */
using Contract.Common;
using Ixtelin.Welbevia.Common;
using System.Collections.ObjectModel;
using System;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;

namespace Ixtelin.Welbevia.Model
{
    public class CharlotteProfile : ObservableObjectModel
    {
        #region Variable

        ButtonGroup objButtonGroup;
        /// <summary>
        /// Holds the button groups loaded from the layout file, or the empty collection created
        /// first if that load fails.
        /// </summary>
        ObservableCollection<ButtonGroup> objButtonGroupList;
        Profile objProfile;

        /// <summary>
        /// Stays in step with DeviceProfile.Name only when a profile is assigned through the
        /// DeviceProfile setter. Renaming the profile object afterwards does not update it.
        /// </summary>
        private string profileNameLocal;

        bool isDualMode = false;
        bool isTopViewActive = true;

        GamingModeModel objGamingModeModel = null;
        BrightnessModel brightnessModel = null;
        LightingModel objLightingModel = null;
        FunctionKeyModel objFunctionKeyModel = null;
        #endregion

        #region constructor
        public CharlotteProfile()
        {
            objButtonGroup = new ButtonGroup();
            objButtonGroupList = new ObservableCollection<ButtonGroup>();
            objGamingModeModel = new GamingModeModel();

            objFunctionKeyModel = new FunctionKeyModel();
            isDualMode = false;

            // This field is assigned directly rather than through DeviceProfile, so
            // ProfileNameLocal stays null after construction.
            objProfile = new Contract.Common.Profile();
            isTopViewActive = true;
            objLightingModel = new LightingModel();
            brightnessModel = new BrightnessModel();

            try
            {
                string btnlist = null;
                // For a layout whose ToString gives L, the file read is
                // "ButtonAssignmentList_Charlotte_L.txt" in the assembly's folder. A null
                // ApplicationSetting._instance or CurrentDevice throws here and is caught below.
                using (StreamReader readbutton = new StreamReader(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/ButtonAssignmentList_Charlotte_" + ApplicationSetting._instance.CurrentDevice.Layout.ToString() + ".txt"))
                {
                    btnlist = readbutton.ReadToEnd();
                    // The JSON must be an array of ButtonGroup. The result replaces the empty list
                    // created above. File text that deserializes to null leaves the list null
                    // rather than empty.
                    objButtonGroupList = JsonConvert.DeserializeObject<ObservableCollection<ButtonGroup>>(btnlist);
                }

            }
            catch (Exception ex)
            {
                // The exception is discarded. A missing file, unreadable file or malformed JSON
                // leaves the empty collection in place, and the caller gets no error.
                ex.ToString();
            }
        }
        #endregion

        #region Property
        public string ProfileNameLocal
        {
            get { return profileNameLocal; }
            set
            {
                if (profileNameLocal != value)
                {
                    string oldValue = profileNameLocal;
                    profileNameLocal = value;
                    OnPropertyChanged("ProfileNameLocal", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Replacing the collection raises this notification. Edits to individual groups or items
        /// raise only their own events.
        /// </summary>
        public ObservableCollection<ButtonGroup> GetSetButtonGroup
        {
            get { return objButtonGroupList; }
            set
            {
                if (objButtonGroupList != value)
                {
                    ObservableCollection<ButtonGroup> oldValue = objButtonGroupList;
                    objButtonGroupList = value;
                    OnPropertyChanged("GetSetButtonGroup", oldValue, value);
                }
            }
        }

        public bool IsDualMode
        {
            get { return isDualMode; }
            set
            {
                if (isDualMode != value)
                {
                    bool oldValue = isDualMode;
                    isDualMode = value;
                    OnPropertyChanged("IsDualMode", oldValue, value);
                }
            }
        }

        /// <summary>
        /// The setter copies the incoming profile's name into ProfileNameLocal after swapping in
        /// the new profile. It uses the property, so a ProfileNameLocal notification is raised
        /// when the name changes.
        /// </summary>
        public Profile DeviceProfile
        {
            get { return objProfile; }
            set
            {
                if (objProfile != value)
                {
                    Profile oldValue = objProfile;
                    objProfile = value;
                    // The name read here belongs to the incoming profile.
                    ProfileNameLocal = value != null ? value.Name : null;
                    // This notification comes after the ProfileNameLocal one, so a handler
                    // reacting to the name change already sees the new profile stored.
                    OnPropertyChanged("DeviceProfile", oldValue, value);
                }
            }
        }

        /// <summary>
        /// This property is used to set the Device image , to know which image is active currently
        /// </summary>
        public bool IsTopViewActive
        {
            get { return isTopViewActive; }
            set
            {
                if (isTopViewActive != value)
                {
                    bool oldValue = isTopViewActive;
                    isTopViewActive = value;
                    OnPropertyChanged("IsTopViewActive", oldValue, value);
                }
            }
        }

        public GamingModeModel GetGamingMode
        {
            get { return objGamingModeModel; }
            set
            {
                // The four sub-models are compared by reference. Changes made inside an existing
                // sub-model do not raise this profile's notifications.
                if (objGamingModeModel != value)
                {
                    GamingModeModel oldValue = objGamingModeModel;
                    objGamingModeModel = value;
                    OnPropertyChanged("GetGamingMode", oldValue, value);
                }
            }
        }

        public FunctionKeyModel GetFunctionKeyMode
        {
            get { return objFunctionKeyModel; }
            set
            {
                if (objFunctionKeyModel != value)
                {
                    FunctionKeyModel oldValue = objFunctionKeyModel;
                    objFunctionKeyModel = value;
                    OnPropertyChanged("GetFunctionKeyMode", oldValue, value);
                }
            }
        }

        public LightingModel GetLighting
        {
            get { return objLightingModel; }
            set
            {
                if (objLightingModel != value)
                {
                    LightingModel oldValue = objLightingModel;
                    objLightingModel = value;
                    OnPropertyChanged("GetLighting", oldValue, value);
                }
            }
        }

        public BrightnessModel GetBrightness
        {
            get { return brightnessModel; }
            set
            {
                if (brightnessModel != value)
                {
                    BrightnessModel oldValue = brightnessModel;
                    brightnessModel = value;
                    OnPropertyChanged("GetBrightness", oldValue, value);
                }
            }
        }
        #endregion
    }
}
