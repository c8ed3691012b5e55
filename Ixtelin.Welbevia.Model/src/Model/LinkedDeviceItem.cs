/*
 * Observable item tying one device to a game and to the profile and lighting-effect lists that can
 * be linked for it. It holds the Device, an image path, the GameSignatureInfo, the selectable
 * ProfileList and LightingProfileList, and the entry currently chosen from each. The constructor
 * fills all seven fields with an empty instance, empty string or empty collection, so none is null
 * at start. Setters store a value only when it differs, then pass the old and new value to
 * OnPropertyChanged.
 */
using Contract.Common;
using Contract.GameManager;
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.Model
{
    public class LinkedDeviceItem : ObservableObjectModel
    {
        #region constructor
        public LinkedDeviceItem()
        {
            #region Init Variables

            // These defaults are not picks from either list: the selected profile and light pack
            // start as fresh objects that are not members of the empty ProfileList or
            // LightingProfileList.
            device = new Device();
            imagePath = string.Empty;
            selectedProfile = new LinkedProfile();
            selectedLighitngProfile = new LinkedLightPack();
            game = new GameSignatureInfo();
            profileList = new ThreadSafeObservableCollection<LinkedProfile>();
            lightingProfileList = new ThreadSafeObservableCollection<LinkedLightPack>();

            #endregion

        }
        #endregion

        #region Private Members

        private Device device;
        private string imagePath;
        private LinkedProfile selectedProfile;
        /// <summary>
        /// The field and property keep the spelling SelectedLighitngProfile, and the string passed
        /// to OnPropertyChanged repeats that spelling.
        /// </summary>
        private LinkedLightPack selectedLighitngProfile;
        private GameSignatureInfo game;
        private ThreadSafeObservableCollection<LinkedProfile> profileList;
        private ThreadSafeObservableCollection<LinkedLightPack> lightingProfileList;

        #endregion

        #region Public Members

        public Device Device
        {
            get { return device; }
            set
            {
                if (device != value)
                {
                    var oldValue = device;
                    device = value;
                    OnPropertyChanged<Device>("Device", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Starts as string.Empty, so assigning another empty string raises nothing.
        /// </summary>
        public string ImagePath
        {
            get { return imagePath; }
            set
            {
                if (imagePath != value)
                {
                    var oldValue = imagePath;
                    imagePath = value;
                    OnPropertyChanged("ImagePath", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Replacing SelectedProfile only swaps the reference; the IsLinked flag of the old and the
        /// new LinkedProfile is left as it was.
        /// </summary>
        public LinkedProfile SelectedProfile
        {
            get { return selectedProfile; }
            set
            {
                if (selectedProfile != value)
                {
                    var oldValue = selectedProfile;
                    selectedProfile = value;
                    OnPropertyChanged<LinkedProfile>("SelectedProfile", oldValue, value);
                }
            }
        }

        public LinkedLightPack SelectedLighitngProfile
        {
            get { return selectedLighitngProfile; }
            set
            {
                if (selectedLighitngProfile != value)
                {
                    var oldValue = selectedLighitngProfile;
                    selectedLighitngProfile = value;
                    OnPropertyChanged<LinkedLightPack>("SelectedLighitngProfile", oldValue, value);
                }
            }
        }

        public GameSignatureInfo Game
        {
            get { return game; }
            set
            {
                if (game != value)
                {
                    var oldValue = game;
                    game = value;
                    OnPropertyChanged<GameSignatureInfo>("Game", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Assigning a new list replaces the collection object; SelectedProfile is kept even when
        /// it is not an entry of the new list.
        /// </summary>
        public ThreadSafeObservableCollection<LinkedProfile> ProfileList
        {
            get { return profileList; }
            set
            {
                if (profileList != value)
                {
                    var oldValue = profileList;
                    profileList = value;
                    OnPropertyChanged<ThreadSafeObservableCollection<LinkedProfile>>("ProfileList", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Assigning a new list leaves SelectedLighitngProfile unchanged, even when it is not an
        /// entry of the new list.
        /// </summary>
        public ThreadSafeObservableCollection<LinkedLightPack> LightingProfileList
        {
            get { return lightingProfileList; }
            set
            {
                if (lightingProfileList != value)
                {
                    var oldValue = lightingProfileList;
                    lightingProfileList = value;
                    OnPropertyChanged<ThreadSafeObservableCollection<LinkedLightPack>>("LightingProfileList", oldValue, value);
                }
            }
        }

        #endregion

    }
}
