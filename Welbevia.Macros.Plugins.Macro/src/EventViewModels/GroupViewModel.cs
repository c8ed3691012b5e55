namespace Welbevia.Macros.Plugins.Macro.EventViewModels
{
    using Welbevia.Macros.Common.MVVM;
    using Welbevia.Macros.Common.Utilities;
    using Welbevia.Macros.Plugins.Macro.EventModels;

    /// <summary>
    /// ViewModel of a group
    /// </summary>
    public class GroupViewModel : ObservableObject, IMacroEventViewModel
    {
        /// <summary>
        /// Variables
        /// </summary>
        private GroupModel groupM;
        private bool isSelected;

        /// <summary>
        /// Constructor
        /// </summary>
        public GroupViewModel()
        {
            // Group model
            this.groupM = new GroupModel();
            // Not selected
            this.isSelected = false;
            // Language changed
            InternalEvents.OnUpdateLocalizationEvent += this.InternalEvents_OnUpdateLocalizationEvent;
        }

        /// <summary>
        /// Event for language changed
        /// </summary>
        private void InternalEvents_OnUpdateLocalizationEvent()
        {
            // Event for language object
            this.RaisePropertyChanged("Description");
        }

        /// <summary>
        /// Getter for the type
        /// </summary>
        public string Type
        {
            get { return this.groupM.Type; }
        }

        /// <summary>
        /// Getter/Setter for the delay
        /// </summary>
        public int Delay
        {
            get { return this.groupM.Delay; }
            set
            {
                this.groupM.Delay = DelayLimitation.Validate(value);
                // Event for delay
                this.RaisePropertyChanged("Delay");
            }
        }

        /// <summary>
        /// Getter/Setter for the macro
        /// </summary>
        public MacroViewModel Macro
        {
            get { return this.groupM.Macro; }
            set
            {
                this.groupM.Macro = value;
                // Event for macro
                this.RaisePropertyChanged("Macro");
                // Event for description
                this.RaisePropertyChanged("Description");
            }
        }

        /// <summary>
        /// Getter/Setter for loop
        /// </summary>
        public int Loop
        {
            get { return this.groupM.Loop; }
            set
            {
                this.groupM.Loop = value;
                // Event for loop
                this.RaisePropertyChanged("Loop");
            }
        }

        /// <summary>
        /// Getter for the discription
        /// </summary>
        public string Description
        {
            get { return this.groupM.Description; }
        }

        /// <summary>
        /// Getter/Setter for status selected
        /// </summary>
        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                this.isSelected = value;
                // Event for is selected
                this.RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Getter/Setter for the linked event
        /// </summary>
        public IMacroEventViewModel LinkedViewModel
        {
            // Not used
            get { return null; }
            set { }
        }

        /// <summary>
        /// Convert the view model to a contract
        /// </summary>
        /// <returns>Macro event</returns>
        public Contract.MacroLib.MacroEvent ConvertToContract()
        {
            if (this.Macro == null)
            {
                return null;
            }

            Contract.MacroLib.MacroGroupEvent macroGroupEvent = new Contract.MacroLib.MacroGroupEvent()
            {
                Guid = this.Macro.Guid,
                Name = this.Macro.Name
            };

            Contract.MacroLib.MacroEvent macroEvent = new Contract.MacroLib.MacroEvent()
            {
                Type = (uint)Contract.MacroLib.MacroEventType.MacroGroup,
                Delay = (uint)this.Delay,
                MacroGroup = macroGroupEvent
            };

            return macroEvent;
        }

        /// <summary>
        /// Load the contract
        /// </summary>
        /// <param name="contract">Contract</param>
        public void LoadContract(Contract.MacroLib.MacroEvent contract)
        {
            // Set macro
            this.Macro = new MacroViewModel(contract.MacroGroup.Guid, contract.MacroGroup.Name);
            // Set delay
            this.Delay = (int)contract.Delay;
        }
    }
}
