/*
 * Holds the state of a keybind editing view: a collection of KeybindItem objects, the selected and
 * removed items, and the selected macro, profile, device and key, plus flags for key selection and
 * saving. The constructor gives each field a new object and sets the selected key's default text
 * to a localized "Unassigned" string read from the application settings singleton. After that,
 * each property is a stored value whose setter skips equal values and otherwise passes the name,
 * old value and new value to OnPropertyChanged. No setter reads or changes another property, so
 * callers must keep the selection, the collection and the flags consistent.
 */
using Contract.Common;
using Contract.MacroLib;
using Ixtelin.Welbevia.Common;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtelin.Welbevia.Model
{
    public class Keybinds : ObservableObjectModel
    {

        /// <summary>
        /// As an ObservableCollection it raises its own change events when items are added or
        /// removed; these are separate from the property notification sent when the whole
        /// collection is replaced.
        /// </summary>
        private ObservableCollection<KeybindItem> objKeybindsItem;
        private KeybindItem objSelectedKeybind;
        private KeybindItem objRemovedItem;
        private bool isKeySelected;
        private bool saveEnabled;
        private bool saveCalled;
        private Contract.Common.Profile objProfile;
        private Contract.Common.Device objDevice;
        private ButtonModel objButton;
        private Macro objMacro;
        private MacrosConfigrationModel macroModel;
        public Keybinds()
        {
            objKeybindsItem = new ObservableCollection<KeybindItem>();
            // The initial selected and removed items are fresh KeybindItem objects that are not in
            // the collection, so SelectedKeybind is not null at start but also does not point at a
            // listed entry.
            objSelectedKeybind = new KeybindItem();
            objRemovedItem = new KeybindItem();
            isKeySelected = false;
            objProfile = new Contract.Common.Profile();
            objDevice = new Contract.Common.Device();
            objButton = new ButtonModel();
            // Only the exact culture string "en-US" uses EnglishDictionary; any other value,
            // including another English culture such as "en-GB", reads from OthersDictionary.
            if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
            {
                // First throws InvalidOperationException when no entry has the key "Unassigned",
                // so the constructor fails if the chosen dictionary lacks that key.
                objButton.DefaultValue = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where((x) => x.Key == "Unassigned").First().Value;
            }
            else
            {
                objButton.DefaultValue = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where((x) => x.Key == "Unassigned").First().Value;
            }
             objMacro = new Macro();
            macroModel = new MacrosConfigrationModel();
        }
        public Contract.MacroLib.Macro SelectedMacro
        {
            get
            {
                return objMacro;
            }

            set
            {
                if (objMacro != value)
                {
                    var old = objMacro;
                    objMacro = value;
                    OnPropertyChanged(nameof(SelectedMacro), old, value);
                }
            }
        }

        public MacrosConfigrationModel MacroModel
        {
            get
            {
                return macroModel;
            }

            set
            {
                if (macroModel != value)
                {
                    var old = macroModel;
                    macroModel = value;
                    OnPropertyChanged(nameof(MacroModel), old, value);
                }
            }
        }

        public KeybindItem RemovedKeybind
        {
            get
            {
                return objRemovedItem;
            }

            set
            {
                if (objRemovedItem != value)
                {
                    var old = objRemovedItem;
                    objRemovedItem = value;
                    OnPropertyChanged(nameof(RemovedKeybind), old, value);
                }
            }
        }

        public KeybindItem SelectedKeybind
        {
            get
            {
                return objSelectedKeybind;
            }

            set
            {
                if (objSelectedKeybind != value)
                {
                    var old = objSelectedKeybind;
                    objSelectedKeybind = value;
                    OnPropertyChanged(nameof(SelectedKeybind), old, value);
                }
            }
        }

        /// <summary>
        /// This is a read-write property, not a method; replacing the collection sends a
        /// notification for GetKeybindItems but leaves SelectedKeybind and RemovedKeybind
        /// unchanged.
        /// </summary>
        public ObservableCollection<KeybindItem> GetKeybindItems
        {
            get
            {
                return objKeybindsItem;
            }

            set
            {
                if (objKeybindsItem != value)
                {
                    var old = objKeybindsItem;
                    objKeybindsItem = value;
                    OnPropertyChanged(nameof(GetKeybindItems), old, value);
                }
            }
        }


        public bool IsKeySelected
        {
            get
            {
                return isKeySelected;
            }

            set
            {
                if (isKeySelected != value)
                {
                    var old = isKeySelected;
                    isKeySelected = value;
                    OnPropertyChanged(nameof(IsKeySelected), old, value);
                }
            }
        }

        /// <summary>
        /// SaveEnabled and SaveCalled are independent flags; setting one never changes the other,
        /// and neither is tied to the contents of the collection.
        /// </summary>
        public bool SaveEnabled
        {
            get
            {
                return saveEnabled;
            }

            set
            {
                if (saveEnabled != value)
                {
                    var old = saveEnabled;
                    saveEnabled = value;
                    OnPropertyChanged(nameof(SaveEnabled), old, value);
                }
            }
        }


        public bool SaveCalled
        {
            get
            {
                return saveCalled;
            }

            set
            {
                if (saveCalled != value)
                {
                    var old = saveCalled;
                    saveCalled = value;
                    OnPropertyChanged(nameof(SaveCalled), old, value);
                }
            }
        }


        public Profile SelectedProfile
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
                    OnPropertyChanged(nameof(SelectedProfile), old, value);
                }
            }
        }

        public Device CurrentDevice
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
                    OnPropertyChanged(nameof(CurrentDevice), old, value);
                }
            }
        }

        public ButtonModel SelectedKey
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
                    OnPropertyChanged(nameof(SelectedKey), old, value);
                }
            }
        }
    }
}
