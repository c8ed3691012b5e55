using Contract.MappingsLib;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Model;
using System;
using System.Collections.ObjectModel;

namespace Ixtelin.Welbevia.SwitchKeymapModel
{
    /// <summary>
    /// A button assigned to switch keymaps: the device's keymaps to choose from, the slot the
    /// button's keymap sits on, how it switches (next, previous, cycle, or to one keymap) and, for
    /// a switch to one keymap, which. Each setter notifies with old and new value, only on change.
    /// </summary>
    public class SwitchKeymapModel : ObservableObjectModel, IBaseModel
    {
        private ObservableCollection<KeyMapEntity> allKeymaps;
        private KeyMapEntity selectedKeymap;
        private BindingSlot slot;
        private KeymapAssignmentType keymapAssignmentType;

        public SwitchKeymapModel()
        {
            allKeymaps = new ObservableCollection<KeyMapEntity>();
            slot = BindingSlot.LEFT;
            keymapAssignmentType = KeymapAssignmentType.Next;
        }

        public ObservableCollection<KeyMapEntity> AllKeymaps
        {
            get { return allKeymaps; }
            set
            {
                if (allKeymaps != value)
                {
                    var oldValue = allKeymaps;
                    allKeymaps = value;
                    OnPropertyChanged("AllKeymaps", oldValue, value);
                }
            }
        }

        public KeyMapEntity SelectedKeymap
        {
            get { return selectedKeymap; }
            set
            {
                if (selectedKeymap != value)
                {
                    var oldValue = selectedKeymap;
                    selectedKeymap = value;
                    OnPropertyChanged("SelectedKeymap", oldValue, value);
                }
            }
        }

        public BindingSlot Slot
        {
            get { return slot; }
            set
            {
                if (slot != value)
                {
                    var oldValue = slot;
                    slot = value;
                    OnPropertyChanged("Slot", oldValue, value);
                }
            }
        }

        public KeymapAssignmentType KeymapAssignmentTypeProp
        {
            get { return keymapAssignmentType; }
            set
            {
                if (keymapAssignmentType != value)
                {
                    var oldValue = keymapAssignmentType;
                    keymapAssignmentType = value;
                    OnPropertyChanged("KeymapAssignmentTypeProp", oldValue, value);
                }
            }
        }

        public Type GetObjectType()
        {
            return this.GetType();
        }

        /// <summary>
        /// Equal to another SwitchKeymapModel that switches the same way; a switch to one keymap
        /// must also target the same keymap (by Id).
        /// </summary>
        public bool Compare(object obj)
        {
            SwitchKeymapModel other = obj as SwitchKeymapModel;
            if (other == null || other.GetType() != typeof(SwitchKeymapModel))
                return false;

            if (other.keymapAssignmentType != keymapAssignmentType)
                return false;

            if (keymapAssignmentType != KeymapAssignmentType.KeymapSwitch)
                return true;

            if (selectedKeymap == null || other.selectedKeymap == null)
                return selectedKeymap == other.selectedKeymap;

            return selectedKeymap.Id == other.selectedKeymap.Id;
        }
    }
}
