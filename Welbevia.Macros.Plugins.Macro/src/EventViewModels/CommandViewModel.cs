namespace Welbevia.Macros.Plugins.Macro.EventViewModels
{
    using Welbevia.Macros.Common.MVVM;
    using Welbevia.Macros.Common.Utilities;
    using Welbevia.Macros.Plugins.Macro.EventModels;

    /// <summary>
    /// ViewModel of a command
    /// </summary>
    public class CommandViewModel : ObservableObject, IMacroEventViewModel
    {
        /// <summary>
        /// Variables
        /// </summary>
        private CommandModel commandM;
        private bool isSelected;

        /// <summary>
        /// Constructor
        /// </summary>
        public CommandViewModel()
        {
            // Command model
            this.commandM = new CommandModel();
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
            get { return this.commandM.Type; }
        }

        /// <summary>
        /// Getter/Setter for the delay
        /// </summary>
        public int Delay
        {
            get { return this.commandM.Delay; }
            set
            {
                this.commandM.Delay = DelayLimitation.Validate(value);
                // Event for delay
                this.RaisePropertyChanged("Delay");
            }
        }

        /// <summary>
        /// Getter for the discription
        /// </summary>
        public string Description
        {
            get { return this.commandM.Description; }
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
        /// Getter/Setter for the command
        /// </summary>
        public string Command
        {
            get { return this.commandM.Command; }
            set
            {
                this.commandM.Command = value;
                // Event for command
                this.RaisePropertyChanged("Command");
                // Event for description
                this.RaisePropertyChanged("Description");
            }
        }

        /// <summary>
        /// Convert the view model to a contract
        /// </summary>
        /// <returns>Macro event</returns>
        public Contract.MacroLib.MacroEvent ConvertToContract()
        {
            Contract.MacroLib.CommandEvent commandEvent = new Contract.MacroLib.CommandEvent()
            {
                Command = this.Command
            };

            Contract.MacroLib.MacroEvent macroEvent = new Contract.MacroLib.MacroEvent()
            {
                Type = (uint)Contract.MacroLib.MacroEventType.Command,
                Delay = (uint)this.Delay,
                Command = commandEvent
            };

            return macroEvent;
        }

        /// <summary>
        /// Load the contract
        /// </summary>
        /// <param name="contract">Contract</param>
        public void LoadContract(Contract.MacroLib.MacroEvent contract)
        {
            // Set delay
            this.Delay = (int)contract.Delay;
            // Set command
            this.Command = contract.Command.Command;
        }
    }
}
