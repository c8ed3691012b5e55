/*
 * Keeps a list of device profiles and a currently selected profile, and reports when either
 * property is replaced. Both fields are set in the constructor, so neither property is null unless
 * a caller assigns null.
 */
using Ixtelin.Welbevia.Common;
using System.Collections.ObjectModel;

namespace Ixtelin.Welbevia.Model
{
    public class ProfileModel : ObservableObjectModel
    {
        public ProfileModel() :base()
        {
            profileList = new ObservableCollection<DeviceProfile>();
            // The first selected profile is a new, separate object and is not an item of
            // profileList.
            selectedProfile = new DeviceProfile();
        }


        private DeviceProfile selectedProfile;

        public DeviceProfile SelectedProfile
        {
            get { return selectedProfile; }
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

        private ObservableCollection<DeviceProfile> profileList;

        public ObservableCollection<DeviceProfile> ProfileList
        {
            get { return profileList; }
            set
            {
                // Only replacing the collection object raises this notification; adding or
                // removing items is reported through the collection's own change events.
                if(profileList != value)
                {
                    var oldValue = profileList;
                    profileList = value;
                    OnPropertyChanged(nameof(ProfileList), oldValue, value);
                }
            }
        }
    }
}
