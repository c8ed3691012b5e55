/*
 * Holds the view state for one device screen. That state is a list of profiles, the selected
 * profile, the device name, two visibility flags, a button action name and a macro flag. Each
 * property setter does nothing when the new value equals the stored one. Otherwise it stores the
 * value and calls OnPropertyChanged with the property name and both the old and new values. The
 * constructor takes the device name from the ApplicationSetting singleton, so that setting's
 * CurrentDevice must exist before this model is built.
 */
using Ixtelin.Welbevia.Common;
using System;
using System.Collections.ObjectModel;
using Contract.Common;

namespace Ixtelin.Welbevia.Model
{
    public class Charlotte : ObservableObjectModel
    {
        #region Variable
        /// <summary>
        /// The profile list starts empty. Adding or removing items raises only the collection's own
        /// change events; replacing the whole collection through GetProfileList raises the property
        /// notification.
        /// </summary>
        ObservableCollection<CharlotteProfile> objProfileList;
        /// <summary>
        /// A default profile object rather than null, so bindings on SelectedProfile have something
        /// to read before a real profile is chosen.
        /// </summary>
        CharlotteProfile selectedProfile;
        string deviceName;
        bool isButtonListVisible;
        bool isButtonActionVisible;
        string buttonActionName;
        bool isFromMacro;
        #endregion
        /// <summary>
        /// This Properties For Checking Current Profile Is -
        /// perform Delete Or Not dureing Profile is Empty;
        /// </summary>
        public Boolean IsCallFromRemoveProfile { get; set; }

        #region Constructor
        /// <summary>
        /// Both visibility flags start false. ButtonActionName starts null and IsFromMacro starts
        /// false.
        /// </summary>
        public Charlotte()
        {
            objProfileList = new ObservableCollection<CharlotteProfile>();
            // Building a CharlotteProfile reads the button-assignment file from disk, so every
            // Charlotte construction performs that read too. This profile is not added to the
            // profile list.
            selectedProfile = new CharlotteProfile();
            // No guard or catch surrounds this call, so a missing CurrentDevice makes the
            // constructor itself throw.
            deviceName = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name;
            isButtonListVisible = false;
            isButtonActionVisible = false;
        }
        #endregion

        #region Property
        public string ButtonActionName
        {
            get { return buttonActionName; }
            set
            {
                // String != compares by value, so assigning an equal string held in a different
                // instance raises no notification.
                if (buttonActionName != value)
                {
                    // The old value is captured before the overwrite so that change handlers
                    // receive both the previous and the new value.
                    string oldValue = buttonActionName;
                    buttonActionName = value;
                    OnPropertyChanged("ButtonActionName", oldValue, value);
                }
            }
        }
        public bool IsButtonListVisible
        {
            get { return isButtonListVisible; }
            set
            {
                if (isButtonListVisible != value)
                {
                    bool oldValue = isButtonListVisible;
                    isButtonListVisible = value;
                    OnPropertyChanged("IsButtonListVisible", oldValue, value);
                }
            }
        }

        public bool IsButtonActionVisible
        {
            get { return isButtonActionVisible; }
            set
            {
                if (isButtonActionVisible != value)
                {
                    bool oldValue = isButtonActionVisible;
                    isButtonActionVisible = value;
                    OnPropertyChanged("IsButtonActionVisible", oldValue, value);
                }
            }
        }

        public string DeviceName
        {
            get { return deviceName; }
            set
            {
                if (deviceName != value)
                {
                    string oldValue = deviceName;
                    deviceName = value;
                    OnPropertyChanged("DeviceName", oldValue, value);
                }
            }
        }

        public ObservableCollection<CharlotteProfile> GetProfileList
        {
            get { return objProfileList; }
            set
            {
                // For collections and profiles this compares references. Reassigning the same
                // instance raises nothing, even if its contents changed.
                if (objProfileList != value)
                {
                    ObservableCollection<CharlotteProfile> oldValue = objProfileList;
                    objProfileList = value;
                    OnPropertyChanged("GetProfileList", oldValue, value);
                }
            }
        }

        public CharlotteProfile SelectedProfile
        {
            get { return selectedProfile; }
            set
            {
                // Selecting the profile that is already selected raises no SelectedProfile
                // notification.
                if (selectedProfile != value)
                {
                    CharlotteProfile oldValue = selectedProfile;
                    selectedProfile = value;
                    OnPropertyChanged("SelectedProfile", oldValue, value);
                }
            }
        }

        public bool IsFromMacro
        {
            get { return isFromMacro; }
            set
            {
                if (isFromMacro != value)
                {
                    bool oldValue = isFromMacro;
                    isFromMacro = value;
                    OnPropertyChanged("IsFromMacro", oldValue, value);
                }
            }
        }
        #endregion
    }
}
