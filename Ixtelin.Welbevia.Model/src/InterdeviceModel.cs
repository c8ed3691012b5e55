/*
 * Holds the connected devices, the available profiles, the selected device and profile, and a list
 * of options. Each setter stores a new value and calls OnPropertyChanged with the old and new
 * value only when the reference differs. The constructor fills the option list with one entry
 * whose text is looked up by culture. Compare decides equality from the selected profile alone.
 */
using Contract.Common;
using Ixtelin.Welbevia.Common;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Ixtelin.Welbevia.Model
{
    public class InterdeviceModel : ObservableObjectModel, IBaseModel
    {
        public InterdeviceModel()
        {
            devices = new List<Device>();
            profiles = new List<Profile>();
            selectedDevice = null;
            selectedProfile = null;
            optionList = new List<Model.InterdeviceOptions>();

            // The English dictionary is used only when the culture string is exactly "en-US"; any
            // other value, such as "en-GB", reads the other dictionary. First() throws
            // InvalidOperationException if the chosen dictionary has no "InterDeviceProfile" key.
            if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
            {
                optionList.Add(new InterdeviceOptions { Id = 1, Option = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "InterDeviceProfile").First().Value });
            }
            else
            {
                optionList.Add(new InterdeviceOptions { Id = 1, Option = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "InterDeviceProfile").First().Value });
            }

        }

        private List<Device> devices;
        private List<Profile> profiles;
        private Device selectedDevice;
        private Profile selectedProfile;
        private List<InterdeviceOptions> optionList;

        public List<InterdeviceOptions> Options
        {
            get
            {
                return optionList;
            }
            set
            {

                // Lists compare by reference here, so assigning a new list with the same items
                // still raises the change, while adding to the current list raises nothing.
                if (optionList != value)
                {
                    var oldValue = optionList;
                    optionList = value;
                    OnPropertyChanged(nameof(Options), oldValue, value);
                }
            }
        }

        public Device SelectedDevice
        {
            get
            {
                return selectedDevice;
            }
            set
            {
                if (selectedDevice != value)
                {
                    var oldValue = selectedDevice;
                    selectedDevice = value;
                    OnPropertyChanged(nameof(SelectedDevice), oldValue, value);
                }
            }
        }

        public Profile SelectedProfile
        {
            get
            {
                return selectedProfile;
            }
            set
            {
                if (selectedProfile != value)
                {
                    var oldValue = selectedProfile;
                    selectedProfile = value;
                    OnPropertyChanged(nameof(SelectedProfile), oldValue, value);
                }
            }
        }

        public List<Device> ConnectedDevices
        {
            get
            {
                return devices;
            }
            set
            {

                if (devices != value)
                {
                    var oldValue = devices;
                    devices = value;
                    OnPropertyChanged(nameof(ConnectedDevices), oldValue, value);
                }
            }
        }

        public List<Profile> DeviceProfiles
        {
            get
            {
                return profiles;
            }
            set
            {

                if (profiles != value)
                {
                    var oldValue = profiles;
                    profiles = value;
                    OnPropertyChanged(nameof(DeviceProfiles), oldValue, value);
                }
            }
        }

        /// <summary>
        /// Returns true only when obj's runtime type is exactly InterdeviceModel, this instance has
        /// both a device and a profile selected, and its profile equals obj's SelectedProfile under
        /// ==. The other model's device is never checked, so a model with no device but the same
        /// profile still matches.
        /// </summary>
        public bool Compare(object obj)
        {

            if (obj == null)
            {
                return false;
            }

            // Type equality rejects subclasses of InterdeviceModel, unlike an is check.
            if (obj.GetType() == typeof(InterdeviceModel))
            {
                if (selectedDevice != null && selectedProfile != null)
                {
                    if (selectedProfile == ((InterdeviceModel)obj).SelectedProfile)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public Type GetObjectType()
        {
            return GetType();
        }


    }
}
