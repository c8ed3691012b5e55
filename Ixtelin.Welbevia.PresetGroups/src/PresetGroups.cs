/*
 * Pairs one device with a list of presets, and reports each replacement of either through
 * OnPropertyChanged along with the old and new values.
 */
using System.Collections.Generic;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.ButtonPresets;

namespace Ixtelin.Welbevia.PresetGroups
{
    public partial class PresetGroup : ObservableObjectModel
    {
        public PresetGroup()
        {
            // Both fields start non-null, so readers of a fresh group get an empty device and an
            // empty list.
            objDevice = new DeviceInfo();
            listPresets = new List<Presets>();
        }

        public DeviceInfo PresetDevice
        {
            get { return this.objDevice; }
            set
            {
                // Assigning an equal value skips the notification.
                if (objDevice != value)
                {
                    DeviceInfo old = this.objDevice;
                    this.objDevice = value;
                    this.OnPropertyChanged("PresetDevice", old, value);
                }
            }
        }

        public List<Presets> PresetsList
        {
            get { return this.listPresets; }
            set
            {
                // Only replacing the list notifies; adding to or removing from it does not.
                if (this.listPresets != value)
                {
                    List<Presets> old = this.listPresets;
                    this.listPresets = value;
                    this.OnPropertyChanged("PresetsList", old, value);
                }
            }
        }



    }



}
