namespace Welbevia.Macros.Plugins.Macro.EventViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Contract.MappingsLib;
    using Welbevia.Macros.Common.MVVM;
    using Welbevia.Macros.Plugins.Macro.EventModels;

    /// <summary>
    /// ViewModel of a key binds
    /// </summary>
    public class KeyBindsViewModel : ObservableObject
    {
        /// <summary>
        /// Variables
        /// </summary>
        private KeyBindsModel keyBindsM;

        /// <summary>
        /// Constructor
        /// </summary>
        public KeyBindsViewModel()
        {
            // Key binds model
            this.keyBindsM = new KeyBindsModel();
        }

        /// <summary>
        /// Getter for the key binds items
        /// </summary>
        public ObservableCollection<KeyBindsItemViewModel> KeyBindsItems
        {
            get { return this.keyBindsM.KeyBindsItems; }
        }

        /// <summary>
        /// Setter for mappings
        /// </summary>
        public List<Mappings> MappingsList
        {
            // Write-only: the list goes straight to the model and raises no change notification.
            set { this.keyBindsM.MappingsList = value; }
        }

        /// <summary>
        /// Setter for default mappings
        /// </summary>
        public Dictionary<long, Mappings> DefaultMappingList
        {
            // Same for the default mappings, keyed by a long.
            set { this.keyBindsM.DefaultMappingList = value; }
        }

        /// <summary>
        /// Getter/Setter for key binds guid
        /// </summary>
        public Guid Guid
        {
            get { return this.keyBindsM.Guid; }
            set
            {
                // Stored before FetchData, which takes no argument. There is no equality check, so
                // assigning the same Guid fetches again.
                this.keyBindsM.Guid = value;
                // Fetch key binds
                this.keyBindsM.FetchData();

                // Raise event for key binds items (updates devices)
                this.RaisePropertyChanged("KeyBindsItems");
            }
        }

        /// <summary>
        /// Set default key binds
        /// </summary>
        /// <param name="keyBindsItemVM">Key binds item view model</param>
        public void SetDefaultKeyBinds(KeyBindsItemViewModel keyBindsItemVM)
        {
            // After the model changes the defaults, KeyBindsItems is raised so bindings re-read
            // the collection.
            this.keyBindsM.SetDefaultKeyBinds(keyBindsItemVM);

            // Raise event for key binds items (updates devices)
            this.RaisePropertyChanged("KeyBindsItems");
        }
    }
}
