/*
 * Backs a profile-management view by exposing the selected profile and a name-sorted profile list
 * from a Charlotte model. It also provides four commands that add, delete, rename and duplicate
 * device profiles. Add, delete and duplicate run on a background task: each shows an optional busy
 * checkbox through the dispatcher, calls a new ProfileControllerClient for the remote change,
 * changes the model list on the UI thread, then republishes the list sorted through the
 * GetProfileList setter. Rename runs on the calling thread and consults IsEscapeKey: when it is
 * set the rename is skipped, and each return path resets it to false.
 */
using Contract.Common;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.ViewModelCommon;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtelin.Welbevia.ViewModel
{
    public class CharlotteVM : ObservableObject
    {
        private Charlotte objCharlotte;
        private AccountsClient _accounts;
        private bool isEscapeKey;
        /// <summary>
        /// Made visible as the busy indicator when add, delete or duplicate starts.
        /// </summary>
        private CheckBox customizeTabBusyAnimation;

        /// <summary>
        /// The busy checkbox may be null, and each use checks it first. All four commands are
        /// created here, so they exist as soon as the view model does.
        /// </summary>
        public CharlotteVM(CheckBox busyAnimation)
        {
            customizeTabBusyAnimation = busyAnimation;
            objCharlotte = new Charlotte();
            _accounts = AccountsClient.Instance();
            CreateAddProfileCommand();
            CreateDeleteProfileCommand();
            CreateEditProfileCommand();
            CreateDuplicateProfileCommand();

        }

        public CharlotteProfile SelectedProfile
        {
            get
            {
                return objCharlotte.SelectedProfile;
            }
            set
            {
                // Notification is raised only when a different reference is assigned, so
                // re-selecting the current profile does not notify the view.
                if (objCharlotte.SelectedProfile != value)
                {
                    objCharlotte.SelectedProfile = value;
                    OnPropertyChanged("SelectedProfile");
                }
            }
        }

        public bool IsEscapeKey
        {
            get
            {
                return isEscapeKey;
            }
            set
            {
                if (isEscapeKey != value)
                {
                    isEscapeKey = value;
                    OnPropertyChanged("IsEscapeKey");
                }
            }
        }
        public Charlotte GetCharlotte
        {
            get
            {
                return objCharlotte;
            }
            set
            {
                objCharlotte = value;
                OnPropertyChanged("GetCharlotte");
            }
        }
        public ObservableCollection<CharlotteProfile> GetProfileList
        {
            get
            {
                // When the model list has items, each read returns a new collection sorted by
                // ProfileNameLocal, so Zeta, Alpha yields Alpha, Zeta. Changes to that copy do not
                // reach the model, and the commands' Add and Remove calls go to
                // objCharlotte.GetProfileList directly. An empty list is returned as the model's
                // own instance.
                if (objCharlotte.GetProfileList.Count > 0)
                {
                    return new ObservableCollection<CharlotteProfile>(objCharlotte.GetProfileList.OrderBy(o => o.ProfileNameLocal));
                }

                return objCharlotte.GetProfileList;
            }
            set
            {
                // The sorted collections built by the commands are new instances, so this
                // reference check always passes for them and the view is notified to rebind.
                if (objCharlotte.GetProfileList != value)
                {
                    objCharlotte.GetProfileList = value;
                    OnPropertyChanged("GetProfileList");
                }
            }
        }

        public ICommand AddProfileCommand { get; internal set; }
        private void CreateAddProfileCommand()
        {
            AddProfileCommand = new RelayCommand(AddProfile);
        }
        private void AddProfile(object obj)
        {
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (customizeTabBusyAnimation != null)
                    {
                        customizeTabBusyAnimation.Visibility = Visibility.Visible;
                    }
                });

                // The device comes from the current application setting, converted to the type the
                // profile service's Add takes.
                Device device = UtilityFunctions.ConvertDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);
                Profile profileItem = new ProfileControllerClient().Add(device);
                // A returned profile with an empty name is neither added nor selected, but the
                // list below is still re-sorted and republished.
                if (profileItem.Name != "")
                {
                    CharlotteProfile charlotteProfile = new CharlotteProfile
                    {
                        DeviceProfile = profileItem,
                        ProfileNameLocal = profileItem.Name
                    };
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // The add runs on the UI thread because the collection may be bound to
                        // the view; the added profile is then selected.
                        objCharlotte.GetProfileList.Add(charlotteProfile);
                        SelectedProfile = charlotteProfile;
                    });
                }
                // Dispatcher.Invoke is synchronous, so by the time this runs on the background
                // task the new item is already in the list being sorted.
                GetProfileList = new ObservableCollection<CharlotteProfile>(objCharlotte.GetProfileList.OrderBy(o => o.ProfileNameLocal));
            });
        }

        public ICommand DeleteProfileCommand { get; internal set; }
        private void CreateDeleteProfileCommand()
        {
            DeleteProfileCommand = new RelayCommand(DeleteProfile);
        }
        private void DeleteProfile(object obj)
        {
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (customizeTabBusyAnimation != null)
                    {
                        customizeTabBusyAnimation.Visibility = Visibility.Visible;
                    }
                });

                ProfileControllerClient profileControllerClient = new ProfileControllerClient();
                // The selection is read before the remote delete, so the same item is removed
                // afterwards even if the selection changes meanwhile.
                CharlotteProfile toBeDeletedProfile = this.SelectedProfile;
                // The local list changes only when the service reports success; otherwise the task
                // ends after showing the busy indicator.
                if (profileControllerClient.Delete(toBeDeletedProfile.DeviceProfile))
                {
                    DeviceInfo currentDevice = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice;
                    // The service is asked for the device's active profile, which is then selected
                    // by matching ProfileId among the remaining entries. If the name is empty or
                    // no entry matches, the selection is left as it is.
                    Contract.Common.Profile synapseProfile = profileControllerClient.GetActiveProfileByDeviceHandle(currentDevice.Handle);
                    // The model flag is true only while the removal runs, because Invoke blocks
                    // until Remove has completed on the UI thread.
                    objCharlotte.IsCallFromRemoveProfile = true;
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        objCharlotte.GetProfileList.Remove(toBeDeletedProfile);
                    });

                    objCharlotte.IsCallFromRemoveProfile = false;
                    if (synapseProfile.Name != "")
                    {
                        // Get the profile
                        CharlotteProfile profileToSelect = objCharlotte.GetProfileList.FirstOrDefault(p => p.DeviceProfile.ProfileId == synapseProfile.ProfileId);
                        if (profileToSelect != null)
                        {
                            SelectedProfile = profileToSelect;
                        }
                    }
                    // This sort reads through the GetProfileList getter, which already returns a
                    // sorted copy when items remain.
                    GetProfileList = new ObservableCollection<CharlotteProfile>(GetProfileList.OrderBy(o => o.ProfileNameLocal).ToList());
                }               
            });
        }

        public ICommand EditProfileCommand { get; internal set; }
        private void CreateEditProfileCommand()
        {
            EditProfileCommand = new RelayCommand(EditProfile);
        }
        /// <summary>
        /// Runs synchronously on the caller's thread; obj carries the edited name text.
        /// </summary>
        private void EditProfile(object obj)
        {
            // Surrounding whitespace is dropped before the checks, so "  Work " is saved as
            // "Work".
            string newName = (obj as string).Trim();

            // Validate noname textbox
            if (newName.Equals(""))
            {
                IsEscapeKey = false;
                return;
            }

            // Update profile name
            if (!IsEscapeKey)
            {
                // Validate duplicate name
                if (GetProfileList.Where(p => p.DeviceProfile.Name.Equals(newName)).Count() > 0)
                {
                    IsEscapeKey = false;
                    return;
                }

                CharlotteProfile curProfile = SelectedProfile;
                ProfileControllerClient client = new ProfileControllerClient();
                // Both the service name and the local sort name are set before Rename, so the call
                // sends the new name.
                curProfile.DeviceProfile.Name = newName;
                curProfile.ProfileNameLocal = newName;
                if (client.Rename(curProfile.DeviceProfile))
                {
                    // The first entry with the same ProfileId is replaced with curProfile.
                    for(int index = 0; index < GetProfileList.Count; ++index)
                    {
                        if(curProfile.DeviceProfile.ProfileId == GetProfileList[index].DeviceProfile.ProfileId)
                        {
                            GetProfileList[index] = curProfile;
                            break;
                        }
                    }
                }
            }

            // Republishing a sorted copy moves the renamed profile to its new alphabetical place.
            GetProfileList = new ObservableCollection<CharlotteProfile>(GetProfileList.OrderBy(o => o.ProfileNameLocal).ToList());
            IsEscapeKey = false;
        }

        public ICommand DuplicateProfileCommand { get; internal set; }
        private void CreateDuplicateProfileCommand()
        {
            DuplicateProfileCommand = new RelayCommand(DuplicateProfile);
        }
        private void DuplicateProfile(object obj)
        {
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (customizeTabBusyAnimation != null)
                    {
                        customizeTabBusyAnimation.Visibility = Visibility.Visible;
                    }
                });

                // Duplication works on the selected profile's DeviceProfile; if that is null, the
                // task ends with no service call.
                Profile currentProfile = this.SelectedProfile.DeviceProfile;
                if (currentProfile == null)
                {
                    return;
                }

                ProfileControllerClient profileControllerClient = new ProfileControllerClient();
                Profile toBeDuplicatedProfile = profileControllerClient.Duplicate(currentProfile);
                // The copy is kept only if Duplicate returns a profile and Set reports success.
                // Either failure ends the task with the list unchanged.
                if (toBeDuplicatedProfile == null || !profileControllerClient.Set(toBeDuplicatedProfile))
                {
                    return;
                }

                CharlotteProfile charlotteProfile = new CharlotteProfile
                {
                    DeviceProfile = toBeDuplicatedProfile,
                    ProfileNameLocal = toBeDuplicatedProfile.Name
                };
                // As in AddProfile, the copy is added and selected on the UI thread, then the list
                // is re-sorted on the background task.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    objCharlotte.GetProfileList.Add(charlotteProfile);
                    SelectedProfile = charlotteProfile;
                });
                GetProfileList = new ObservableCollection<CharlotteProfile>(objCharlotte.GetProfileList.OrderBy(o => o.ProfileNameLocal));
            });
        }
    }
}
