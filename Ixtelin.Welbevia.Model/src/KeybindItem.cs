/*
 * Holds the editable state of one key binding: a name, a button, a device, a profile, a dual-mode
 * flag and a playback option chosen from a list the item builds for itself. Each property setter
 * follows one pattern: it compares the new value with the stored one using !=, does nothing if
 * they match, and otherwise stores the value and passes the property name, old value and new value
 * to OnPropertyChanged. Nothing ties the properties to one another after construction, so callers
 * keep them consistent.
 */
using Contract.Common;
using Ixtelin.Welbevia.Common;
using System.Collections.Generic;


namespace Ixtelin.Welbevia.Model
{
    public class KeybindItem : ObservableObjectModel
    {
        private string name;
        private ButtonModel objButton;
        private bool isDualMode;
        private Profile objProfile;
        private DeviceInfo objDevice;
        /// <summary>
        /// Each KeybindItem builds its own five entries, so two items share PlaybackOptions objects
        /// only if a caller assigns one item's list to another.
        /// </summary>
        private List<PlaybackOptions> objPlaybackOption;
        private PlaybackOptions selectedPlaybackOption;

        /// <summary>
        /// Gives every reference field a new object, so no property returns null right after
        /// construction.
        /// </summary>
        public KeybindItem()
        {
            objButton = new ButtonModel();
            objProfile = new Profile();
            objDevice = new DeviceInfo();
            name = string.Empty;
            objPlaybackOption = new List<PlaybackOptions>();
            #region Playback Options
            // The Ids run 1 to 5 in list order, so an option's Id is its index plus one; for
            // example, "Sequence" is Id 5 at index 4.
            objPlaybackOption.Add(new PlaybackOptions { Id = 1, Option = "Play once" });
            objPlaybackOption.Add(new PlaybackOptions { Id = 2, Option = "Play multiple times" });
            objPlaybackOption.Add(new PlaybackOptions { Id = 3, Option = "Toggle continuous playback on/off using assigned key" });
            objPlaybackOption.Add(new PlaybackOptions { Id = 4, Option = "Play while assigned key is pressed" });
            objPlaybackOption.Add(new PlaybackOptions { Id = 5, Option = "Sequence" });
            #endregion
            // The selection is "Play once", taken from this item's own list rather than built as a
            // new object, so it is one of the entries in PlaybackOptions.
            selectedPlaybackOption = objPlaybackOption[0];
            isDualMode = false;
        }

        public bool IsDualMode
        {
            get
            {
                return isDualMode;
            }

            set
            {
                // Assigning the value already stored raises no notification.
                if (isDualMode != value)
                {
                    var old = isDualMode;
                    isDualMode = value;
                    OnPropertyChanged(nameof(IsDualMode), old, value);
                }
            }
        }


        public string KeybindName
        {
            get
            {
                return name;
            }

            set
            {
                if (name != value)
                {
                    var old = name;
                    name = value;
                    OnPropertyChanged(nameof(KeybindName), old, value);
                }
            }
        }

        public PlaybackOptions SelectedPlaybackOption
        {
            get
            {
                return selectedPlaybackOption;
            }

            set
            {
                // The setter stores whatever it is given, including null or an option that is not
                // in PlaybackOptions.
                if (selectedPlaybackOption != value)
                {
                    var old = selectedPlaybackOption;
                    selectedPlaybackOption = value;
                    OnPropertyChanged(nameof(SelectedPlaybackOption), old, value);
                }
            }
        }

        public List<PlaybackOptions> PlaybackOptions
        {
            get
            {
                return objPlaybackOption;
            }

            set
            {
                // Replacing the list does not update SelectedPlaybackOption, which can then point
                // at an entry that is no longer in the list.
                if (objPlaybackOption != value)
                {
                    var old = objPlaybackOption;
                    objPlaybackOption = value;
                    OnPropertyChanged(nameof(PlaybackOptions), old, value);
                }
            }
        }

        public DeviceInfo MacroDevice
        {
            get
            {
                return objDevice;
            }

            set
            {
                if (objDevice != value)
                {
                    var old = objDevice;
                    objDevice = value;
                    OnPropertyChanged(nameof(MacroDevice), old, value);
                }
            }
        }


        public Profile MacroProfile
        {
            get
            {
                return objProfile;
            }

            set
            {
                if (objProfile != value)
                {
                    var old = objProfile;
                    objProfile = value;
                    OnPropertyChanged(nameof(MacroProfile), old, value);
                }
            }
        }



        public ButtonModel MacroButton
        {
            get
            {
                return objButton;
            }

            set
            {
                if (objButton != value)
                {
                    var old = objButton;
                    objButton = value;
                    OnPropertyChanged(nameof(MacroButton), old, value);
                }
            }
        }


    }
}
