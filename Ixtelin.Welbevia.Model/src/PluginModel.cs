/*
 * Holds the state of one plugin device for binding. Identity and hardware data, such as codes,
 * IDs, firmware, handle, serial and image paths, are plain auto-properties. The name, image path,
 * category and the status flags notify through the base class's OnPropertyChanged. Each notifying
 * setter first compares the old and new value and passes both along only on a real change, so
 * assigning the same value is silent. NameAndEdition is worked out from Name and EditionID on
 * every read.
 */
using Ixtelin.Welbevia.Common;
using System;

namespace Ixtelin.Welbevia.Model
{
    public class PluginModel : ObservableObjectModel
    {
        /// <summary>
        /// Backing fields for the notifying flags; all start false except isDeviceLoaded, which the
        /// constructor sets to true.
        /// </summary>
        bool isDisabled;
        bool isDeviceLoaded;
        bool isDeviceLinked;
        bool isDeviceSelected;
        bool isSelected;
        /// <summary>
        /// Private auto-property used as the backing store of Name; assigning it directly skips the
        /// change check and notification.
        /// </summary>
        string m_Name { get; set; }
        /// <summary>
        /// The identity and hardware properties down to InactiveImagePath have no change guard or
        /// notification, so bound views are not told about later edits to them.
        /// </summary>
        public string PluginCode { get; set; }
        public uint EditionID { get; set; }
        public Version FirmwareVersion { get; set; }
        public Int64 Handle { get; set; }
        public uint Layout { get; set; }
        public uint ProductID { get; set; }
        public string SerialNumber { get; set; }
        public uint VendorID { get; set; }
        public string ActiveImagePath { get; set; }
        public string InactiveImagePath { get; set; }
        string type;
        public string Type
        {
            get { return type; }
            // Setting Type also overwrites UIType with the same value, without any notification;
            // set UIType after Type when the two must differ.
            set { type = value; UIType = value; }
        }
        public string UIType { get; set; }
        public uint TypeValue { get; set; }
        string pluginCategory;

        /// <summary>
        /// Public backing store of PluginImagePath; writing here instead of through the property
        /// bypasses the change check and notification.
        /// </summary>
        public string m_PluginImagePath { get; set; }
        public PluginModel()
        {
            // A new plugin counts as loaded and not disabled until told otherwise.
            this.isDeviceLoaded = true;
            this.isDisabled = false;
        }

        public string Name
        {
            get
            {
                return this.m_Name;
            }
            set
            {
                // String inequality compares contents, so reassigning an equal string raises
                // nothing.
                if (this.m_Name != value)
                {
                    var oldValue = this.m_Name;
                    this.m_Name = value;
                    this.OnPropertyChanged("Name", oldValue, value);
                }
            }
        }

        public string PluginImagePath
        {
            get
            {
                return m_PluginImagePath;
            }
            set
            {
                if (m_PluginImagePath != value)
                {
                    var oldValue = m_PluginImagePath;
                    m_PluginImagePath = value;
                    OnPropertyChanged("PluginImagePath", oldValue, value);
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
                    bool old = isDisabled;
                    isDisabled = value;
                    OnPropertyChanged("IsDisabled", old, value);
                }
            }
        }
        public bool IsDeviceLoaded
        {
            get
            {
                return isDeviceLoaded;
            }
            set
            {
                if (isDeviceLoaded != value)
                {
                    var oldValue = isDeviceLoaded;
                    isDeviceLoaded = value;
                    OnPropertyChanged("IsDeviceLoaded", oldValue, value);
                }
            }
        }
        public bool IsDeviceLinked
        {
            get
            {
                return isDeviceLinked;
            }
            set
            {
                if (isDeviceLinked != value)
                {
                    var oldValue = isDeviceLinked;
                    isDeviceLinked = value;
                    OnPropertyChanged("IsDeviceLinked", oldValue, value);
                }
            }
        }

        public bool IsDeviceSelected
        {
            get
            {
                return isDeviceSelected;
            }
            set
            {
                if (isDeviceSelected != value)
                {
                    var oldValue = isDeviceSelected;
                    isDeviceSelected = value;
                    OnPropertyChanged("IsDeviceSelected", oldValue, value);
                }
            }
        }

        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                // Reads through the property getter, which returns the same field, so this guard
                // behaves like the others.
                if (this.IsSelected != value)
                {
                    var oldValue = this.isSelected;
                    this.isSelected = value;
                    this.OnPropertyChanged("IsSelected", oldValue, value);
                }
            }
        }

        public string NameAndEdition
        {
            get
            {
                // Example: Name "Pad" with EditionID 2 gives "Pad 2", and EditionID 0 gives just
                // "Pad". A null Name with EditionID 2 formats as " 2", since string.Format writes
                // null as empty. No notification is raised for this property when Name or
                // EditionID change.
                if (EditionID != 0)
                    return string.Format("{0} {1}", Name, EditionID);
                else
                    return Name;
            }
        }
        public string PluginCategory
        {
            get
            {
                return pluginCategory;
            }
            set
            {
                if (pluginCategory != value)
                {
                    var oldValue = pluginCategory;
                    pluginCategory = value;
                    OnPropertyChanged("PluginCategory", oldValue, value);
                }
            }
        }

    }
}
