/*
 * Describes one plugin type and the devices of that type for a bound view. It holds the type's
 * names and codes, a count, a tab index, flags for selection, enabling, disabling and animation,
 * and a collection of PluginModel devices. Every public property follows the same pattern: it
 * compares against its backing field and passes the name with the old and new values to the base
 * class's OnPropertyChanged only when the value differs. Nothing here links the fields to each
 * other, so callers keep Count, the flags and the collection consistent themselves.
 */
using Ixtelin.Welbevia.Common;
using System.Collections.ObjectModel;

namespace Ixtelin.Welbevia.Model
{
    public class PluginTypeModel : ObservableObjectModel
    {
        bool isSelected;
        bool isEnabledPlugin;
        int count;
        uint typeValue;
        string type;
        string uiType;
        string typecode;
        /// <summary>
        /// Created empty by the constructor, so DeviceCollection is non-null until a caller
        /// replaces it.
        /// </summary>
        ObservableCollection<PluginModel> deviceCollection;
        int controlTabIndex;
        bool isDisabled;
        bool showAnimation;
        public PluginTypeModel()
        {
            // A fresh empty collection for each instance; devices added to it raise the
            // collection's own change events, not a property change on this model.
            this.deviceCollection = new ObservableCollection<PluginModel>();
            // A new type starts enabled, not disabled, not selected and without animation.
            this.isEnabledPlugin = true;
            // Assigned through the property, but the field already holds 0, so the guard
            // suppresses any notification.
            this.ControlTabIndex = 0;
            this.isDisabled = false;
            this.showAnimation = false;
        }
        /// <summary>
        /// Starts false; each flip between true and false raises one ShowAnimation notification
        /// carrying the previous value.
        /// </summary>
        public bool ShowAnimation
        {
            get
            {
                return showAnimation;
            }
            set
            {
                if (showAnimation != value)
                {
                    var oldValue = showAnimation;
                    showAnimation = value;
                    OnPropertyChanged("ShowAnimation", oldValue, value);
                }
            }
        }
        public bool IsDisabled
        {
            get
            {
                return isDisabled;
            }
            set
            {
                if (isDisabled != value)
                {
                    var oldValue = isDisabled;
                    isDisabled = value;
                    OnPropertyChanged("IsDisabled", oldValue, value);
                }
            }
        }
        /// <summary>
        /// No range check is applied, so any int, including a negative one, is stored and
        /// announced.
        /// </summary>
        public int ControlTabIndex
        {
            get
            {
                return controlTabIndex;
            }
            set
            {
                if (controlTabIndex != value)
                {
                    var oldValue = controlTabIndex;
                    controlTabIndex = value;
                    OnPropertyChanged("ControlTabIndex", oldValue, value);
                }
            }
        }
        public uint TypeValue
        {
            get { return typeValue; }
            set
            {
                if (typeValue != value)
                {
                    var oldValue = typeValue;
                    typeValue = value;
                    OnPropertyChanged("TypeValue", oldValue, value);
                }
            }
        }
        public string Typecode
        {
            get
            {
                return typecode;
            }
            set
            {
                if (typecode != value)
                {
                    var oldvalue = typecode;
                    typecode = value;
                    OnPropertyChanged("Typecode", oldvalue, value);
                }
            }
        }
        /// <summary>
        /// Type and UIType are independent here, unlike in PluginModel, where setting Type copies
        /// the value into UIType.
        /// </summary>
        public string Type
        {
            get { return type; }
            set
            {
                if (type != value)
                {
                    var oldValue = type;
                    type = value;
                    OnPropertyChanged("Type", oldValue, value);
                }
            }
        }
        public string UIType
        {
            get { return uiType; }
            set
            {
                if (uiType != value)
                {
                    var oldValue = uiType;
                    uiType = value;
                    OnPropertyChanged("UIType", oldValue, value);
                }
            }
        }
        /// <summary>
        /// Count is stored separately and not worked out from DeviceCollection; it changes only
        /// when assigned, so it can differ from DeviceCollection.Count.
        /// </summary>
        public int Count
        {
            get { return count; }
            set
            {
                if (count != value)
                {
                    var oldValue = count;
                    count = value;
                    OnPropertyChanged("Count", oldValue, value);
                }
            }
        }
        public bool IsEnabledPlugin
        {
            get
            {
                return isEnabledPlugin;
            }
            set
            {
                if (isEnabledPlugin != value)
                {
                    bool old = isEnabledPlugin;
                    isEnabledPlugin = value;
                    OnPropertyChanged("IsEnabledPlugin", old, value);
                }
            }
        }
        public ObservableCollection<PluginModel> DeviceCollection
        {
            get
            {
                return this.deviceCollection;
            }
            set
            {
                // Compares references, so assigning the same collection is silent even if its
                // contents changed; a different instance, or null, raises DeviceCollection with
                // both the old and the new collection.
                if (deviceCollection != value)
                {
                    var oldValue = deviceCollection;
                    this.deviceCollection = value;
                    this.OnPropertyChanged("DeviceCollection", oldValue, value);
                }
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    var oldValue = isSelected;
                    isSelected = value;
                    this.OnPropertyChanged("IsSelected", oldValue, value);
                }
            }
        }

    }
}
