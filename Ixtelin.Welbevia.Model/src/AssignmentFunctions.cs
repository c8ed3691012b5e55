/*
 * Holds one assignable function entry for a list: a display name, an image path, selected and
 * disabled flags, and a key string. Every setter compares the incoming value with the stored one
 * and, only when they differ, stores it and calls the inherited OnPropertyChanged with the
 * property name, the old value and the new value. The FunctionName setter also turns a fixed set
 * of upper-case English identifiers into display text taken from the ApplicationSetting singleton,
 * and stores any other string unchanged. The setters share no state, so they can be called in any
 * order.
 */
using Ixtelin.Welbevia.Common;
using System.Linq;

namespace Ixtelin.Welbevia.Model
{
    /// <summary>
    /// Derives from ObservableObjectModel so that each setter can report changes through
    /// OnPropertyChanged with both old and new values.
    /// </summary>
    public class AssignmentFunctions : ObservableObjectModel
    {
        /// <summary>
        /// Backing field for FunctionName; holds the translated display text, not the identifier
        /// that was assigned.
        /// </summary>
        private string name;
        private string imagePath;
        private bool isSelected;
        private bool isDisabled;
        /// <summary>
        /// Backing field for FunctionKey; this class only stores it and reports changes to it.
        /// </summary>
        private string functionKey;

        /// <summary>
        /// Starts every string at empty and both flags at false, so getters return non-null text
        /// until a caller assigns null. No change event is raised during construction.
        /// </summary>
        public AssignmentFunctions() 
		{
			this.name = string.Empty;
			this.imagePath = string.Empty;
			this.isSelected = false;
			this.isDisabled = false;
			this.functionKey = string.Empty;
		}

        /// <summary>
        /// Reading this property returns the display text that was stored, so a value read back may
        /// differ from the value that was assigned.
        /// </summary>
        public string FunctionName
        {
            get
            {
                return this.name;
            }
            set
            {
                // The change check runs on the raw incoming value, before translation. Assigning
                // "MACRO" when the translated text is already stored counts as a change, so the
                // lookup runs again and the event fires even if the resulting text is the same.
                if (this.name != value)
                {
                    // Only the exact culture string "en-US" selects EnglishDictionary; every other
                    // culture, including other English ones, goes to the OthersDictionary branch
                    // below.
                    if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
                    {
						// Each identifier is matched exactly and is case-sensitive. It is looked
						// up under its "Function_" key, and First() throws
						// InvalidOperationException if the dictionary lacks that key. Some keys do
						// not follow the identifier's spelling: "INTER-DEVICE" uses
						// Function_INTERDEVICE, "TEXT FUNCTION" uses Function_Text and "SWITCH
						// LIGHTING" uses Function_Switch. Only DEFAULT is upper-cased after
						// lookup, so if its entry is "Default" the stored name becomes "DEFAULT".
						// A string that is not in this chain, such as "Custom", falls through and
						// is stored as given.
						if (value == "DEFAULT")
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_DEFAULT").First().Value.ToUpper();

                        else if (value == "KEYBOARD FUNCTION")
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_KEYBOARD_FUNCTION").First().Value;

                        else if (value == "MOUSE FUNCTION")
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_MOUSE_FUNCTION").First().Value;

						else if (value == "SENSITIVITY")
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_SENSITIVITY").First().Value;

                        else if (value == "INTER-DEVICE")
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_INTERDEVICE").First().Value;

                        else if (value == "MACRO")
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_MACRO").First().Value;

                        else if (value == "SWITCH PROFILE")
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_SWITCH_PROFILE").First().Value;

                        else if (value == "IXTELIN HYPERSHIFT")
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_IXTELIN_HYPERSHIFT").First().Value;

                        else if (value == "LAUNCH PROGRAM")
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_LAUNCH_PROGRAM").First().Value;

						else if (value == "MULTIMEDIA")
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_MULTIMEDIA").First().Value;

                        else if (value == "WINDOWS 8 CHARMS")
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_WINDOWS_8_CHARMS").First().Value;

                        else if (value == "WINDOWS SHORTCUTS")
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_WINDOWS_SHORTCUTS").First().Value;

                        else if (value == "DISABLE")
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_DISABLE").First().Value;

                        else if (value == "TEXT FUNCTION")
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_Text").First().Value;

                        else if (value == "SWITCH LIGHTING")
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_Switch").First().Value;

						else if (value == "SWITCH KEYMAP")
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_SWITCH_KEYMAP").First().Value;

						else if (value == "JOYSTICK")
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_JOYSTICK").First().Value;

						else if (value == "DIAL MULTI FUNCTION")
                            value = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Function_DIAL_MULTI_FUNCTION").First().Value;

                        // At this point value holds either the translated text or the untouched
                        // input, and that is what is stored and reported as the new value.
                        string oldValue = this.name;
                        this.name = value;

                        // Fire the event
                        this.OnPropertyChanged("FunctionName", oldValue, value);
                    }
                    else
                    {
						// Uses the same identifier-to-key mapping as the English branch, but reads
						// from OthersDictionary. Adding or renaming an identifier means changing
						// both chains, or the two culture paths will translate differently.
						if (value == "DEFAULT")
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_DEFAULT").First().Value.ToUpper();

                        else if (value == "KEYBOARD FUNCTION")
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_KEYBOARD_FUNCTION").First().Value;

                        else if (value == "MOUSE FUNCTION")
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_MOUSE_FUNCTION").First().Value;

						else if (value == "SENSITIVITY")
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_SENSITIVITY").First().Value;

                        else if (value == "INTER-DEVICE")
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_INTERDEVICE").First().Value;

                        else if (value == "MACRO")
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_MACRO").First().Value;

                        else if (value == "SWITCH PROFILE")
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_SWITCH_PROFILE").First().Value;

                        else if (value == "IXTELIN HYPERSHIFT")
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_IXTELIN_HYPERSHIFT").First().Value;

                        else if (value == "LAUNCH PROGRAM")
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_LAUNCH_PROGRAM").First().Value;

						else if (value == "MULTIMEDIA")
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_MULTIMEDIA").First().Value;

                        else if (value == "WINDOWS 8 CHARMS")
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_WINDOWS_8_CHARMS").First().Value;

                        else if (value == "WINDOWS SHORTCUTS")
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_WINDOWS_SHORTCUTS").First().Value;

                        else if (value == "DISABLE")
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_DISABLE").First().Value;

                        else if (value == "TEXT FUNCTION")
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_Text").First().Value;

                        else if (value == "SWITCH LIGHTING")
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_Switch").First().Value;

						else if (value == "SWITCH KEYMAP")
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_SWITCH_KEYMAP").First().Value;

						else if (value == "JOYSTICK")
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_JOYSTICK").First().Value;

						else if (value == "DIAL MULTI FUNCTION")
                            value = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Function_DIAL_MULTI_FUNCTION").First().Value;

                        // The old value reported here is the previously stored display text, so
                        // listeners see text-to-text changes rather than identifier changes.
                        string oldValue = this.name;
                        this.name = value;

                        // Fire the event
                        this.OnPropertyChanged("FunctionName", oldValue, value);
                    }
                }
            }
        }
        /// <summary>
        /// Path to the image shown for this function. It is stored as given, with no check on the
        /// path, and a change raises "ImagePath".
        /// </summary>
        public string ImagePath
        {
            get
            {
                return this.imagePath;
            }
            set
            {
                // Plain string comparison, so replacing null with empty, or empty with null,
                // counts as a change and fires the event.
                if (this.imagePath != value)
                {
                    string oldValue = this.imagePath;
                    this.imagePath = value;

                    // Fire the event
                    this.OnPropertyChanged("ImagePath", oldValue, value);
                }
            }
        }
        /// <summary>
        /// Selection flag. Setting it to its current value does nothing, so listeners are notified
        /// only on an actual toggle.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                if (this.isSelected != value)
                {
                    bool oldValue = this.isSelected;
                    this.isSelected = value;

                    // Fire the event
                    this.OnPropertyChanged("IsSelected", oldValue, value);

                }
            }
        }
        /// <summary>
        /// Disabled flag, handled independently of IsSelected; this class does not stop an entry
        /// from being both selected and disabled.
        /// </summary>
        public bool IsDisabled
        {
            get
            {
                return this.isDisabled;
            }
            set
            {
                // As with the other setters, the event is raised only after the field is updated,
                // so a handler that reads IsDisabled sees the new value.
                if (this.isDisabled != value)
                {
                    bool oldValue = this.isDisabled;
                    this.isDisabled = value;

                    // Fire the event
                    this.OnPropertyChanged("IsDisabled", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Key string for this function. It is never translated, so unlike FunctionName the value
        /// read back equals the value last assigned.
        /// </summary>
        public string FunctionKey
        {
            get
            {
                return this.functionKey;
            }
            set 
            {
                // Ordinal string comparison; "f1" and "F1" count as different keys and both raise
                // the event.
                if (this.functionKey != value)
                {
                    string oldValue = this.functionKey; ;
                    this.functionKey = value;

                    // Fire the event
                    this.OnPropertyChanged("FunctionKey", oldValue, value);
                }
            }
        }
    }
}
