/*
 * Holds one button preset's observable state: a name, a selection flag, a list of DeviceLED
 * entries, a strip number and whether its checkbox is enabled. Every setter writes the field and
 * calls OnPropertyChanged with the old and new values, and only when the new value differs from
 * the current one.
 */
using System.Collections.Generic;
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.ButtonPresets


{
    public class Presets : ObservableObjectModel

    {
        private string name;
        private bool isSelected;
        private List<DeviceLED> led;
        private int stripNumber;
        private bool isCheckBoxEnabled;

        /// <summary>
        /// The new preset starts with an empty name, an empty LED list, no selection and its
        /// checkbox enabled; stripNumber keeps the int default of 0.
        /// </summary>
        public Presets()
        {
            name = string.Empty;
            isSelected = false;
            led = new List<DeviceLED>();
            isCheckBoxEnabled = true;
        }

        public int StripNumber
        {
            get => stripNumber;
            set
            {
                if (stripNumber != value)
                {
                    // The old value is saved before the field is overwritten, so the change
                    // notification can report both old and new values.
                    int prevStrip = stripNumber;
                    stripNumber = value;
                    OnPropertyChanged(nameof(StripNumber),prevStrip, value);
                }
            }
        }

        public string Name
        {
            get => name;
            set
            {
                if (name != value)
                {
                    string prevName = name;
                    name = value;
                    OnPropertyChanged(nameof(Name), prevName, value);
                }
            }
        }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                if (isSelected != value)
                {
                    bool prevIsSelected = isSelected;
                    isSelected = value;
                    OnPropertyChanged(nameof(IsSelected), prevIsSelected, value);
                }
            }
        }

        public List<DeviceLED> LEDs
        {
            get => led;
            set
            {
                // This compares references, so assigning a different list with the same contents
                // still raises a change, while adding to or removing from the current list raises
                // none.
                if (led != value)
                {
                    List<DeviceLED> prevList = led;
                    led = value;
                    OnPropertyChanged(nameof(LEDs), prevList, value);
                }
            }
        }

        public bool IsCheckBoxEnabled
        {
            get => isCheckBoxEnabled;
            set
            {
                if (isCheckBoxEnabled != value)
                {
                    bool prevValue = isCheckBoxEnabled;
                    isCheckBoxEnabled = value;
                    OnPropertyChanged(nameof(IsCheckBoxEnabled), prevValue, value);
                }
            }
        }

    }
}
