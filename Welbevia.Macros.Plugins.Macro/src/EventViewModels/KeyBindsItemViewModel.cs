namespace Welbevia.Macros.Plugins.Macro.EventViewModels
{
    using System;
    using Contract.Common;
    using Contract.MappingsLib;
    using Welbevia.Macros.Common.MVVM;
    using Welbevia.Macros.Common.Utilities;
    using Welbevia.Macros.Plugins.Macro.EventModels;

    /// <summary>
    /// ViewModel of a key binds item
    /// </summary>
    public class KeyBindsItemViewModel : ObservableObject
    {
        /// <summary>
        /// Variables
        /// </summary>
        private KeyBindsItemModel keyBindsItemM;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="device">Device</param>
        /// <param name="profile">Profile</param>
        /// <param name="mapping">Mapping</param>
        /// <param name="defMapping">Default mapping</param>
        public KeyBindsItemViewModel(Device device, Profile profile, Mapping mapping, Mapping defMapping)
        {
            // The model must exist before any notification is raised, since every getter below
            // reads through it.
            this.keyBindsItemM = new KeyBindsItemModel(device, profile, mapping, defMapping);
            // Set device name
            this.RaisePropertyChanged("DeviceName");
            // Language changed
            InternalEvents.OnUpdateLocalizationEvent += this.InternalEvents_OnUpdateLocalizationEvent;
            // Run the handler once so KeyBindsItemName is announced at construction, not only
            // after a language change. The static event keeps a reference to this instance while
            // the handler stays subscribed.
            this.InternalEvents_OnUpdateLocalizationEvent();
        }

        /// <summary>
        /// Event for language changed
        /// </summary>
        private void InternalEvents_OnUpdateLocalizationEvent()
        {
            // Event for key binds item name
            this.RaisePropertyChanged("KeyBindsItemName");
        }

        /// <summary>
        /// Getter for the device name
        /// </summary>
        public string DeviceName
        {
            // The getters hold no state of their own; every read goes to the model.
            get { return this.keyBindsItemM.DeviceName; }
        }

        /// <summary>
        /// Getter of the key binds item name
        /// </summary>
        public string KeyBindsItemName
        {
            // Bindings re-read this after each localization event.
            get { return this.keyBindsItemM.KeyBindsItemName; }
        }

        /// <summary>
        /// Getter for the guid
        /// </summary>
        public Guid Guid
        {
            get { return this.keyBindsItemM.Guid; }
        }

        /// <summary>
        /// Getter for the device
        /// </summary>
        public Device Device
        {
            get { return this.keyBindsItemM.Device; }
        }

        /// <summary>
        /// Getter for the profile
        /// </summary>
        public Profile Profile
        {
            get { return this.keyBindsItemM.Profile; }
        }

        /// <summary>
        /// Getter for the mapping
        /// </summary>
        public Mapping Mapping
        {
            get { return this.keyBindsItemM.Mapping; }
        }

        /// <summary>
        /// Getter for the default mapping
        /// </summary>
        public Mapping DefaultMapping
        {
            // Kept apart from Mapping; both come from the constructor arguments handed to the
            // model.
            get { return this.keyBindsItemM.DefaultMapping; }
        }
    }
}
