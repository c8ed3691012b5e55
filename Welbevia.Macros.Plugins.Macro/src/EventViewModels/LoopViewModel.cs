namespace Welbevia.Macros.Plugins.Macro.EventViewModels
{
    using Welbevia.Macros.Common.MVVM;
    using Welbevia.Macros.Common.Utilities;
    using Welbevia.Macros.Plugins.Macro.EventModels;

    /// <summary>
    /// ViewModel of a loop
    /// </summary>
    public class LoopViewModel : ObservableObject, IMacroEventViewModel
    {
        /// <summary>
        /// Variables
        /// </summary>
        private LoopModel loopM;
        private bool isSelected;
        private LoopViewModel linkedLoopVM;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="action">Action</param>
        public LoopViewModel(int action)
        {
            // Loop model
            this.loopM = new LoopModel(action);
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
            get { return this.loopM.Type; }
        }

        /// <summary>
        /// Getter/Setter for the delay
        /// </summary>
        public int Delay
        {
            get { return this.loopM.Delay; }
            set
            {
                this.loopM.Delay = DelayLimitation.Validate(value);
                // Event for delay
                this.RaisePropertyChanged("Delay");
            }
        }

        /// <summary>
        /// Getter for the discription
        /// </summary>
        public string Description
        {
            get { return this.loopM.Description; }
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
            get { return this.linkedLoopVM; }
            set
            {
                this.linkedLoopVM = value as LoopViewModel;
                // Event for linked view model
                this.RaisePropertyChanged("LinkedViewModel");
            }
        }

        /// <summary>
        /// Getter for the action
        /// </summary>
        public int Action
        {
            get { return this.loopM.Action; }
        }

        /// <summary>
        /// Getter/Setter for the count
        /// </summary>
        public int Count
        {
            get { return this.loopM.Count; }
            set
            {
                this.loopM.Count = value;
                if (this.linkedLoopVM != null)
                {
                    if (this.linkedLoopVM.Count != value)
                    {
                        this.linkedLoopVM.Count = value;
                    }
                }
                // Event for count
                this.RaisePropertyChanged("Count");
                // Event for description
                this.RaisePropertyChanged("Description");
            }
        }

        /// <summary>
        /// Getter/Setter for the linked loop
        /// </summary>
        public LoopViewModel LinkedLoopVM
        {
            get { return this.linkedLoopVM; }
            set
            {
                this.linkedLoopVM = value;
                // Event for linkdLoopVM
                this.RaisePropertyChanged("LinkedLoopVM");
            }
        }

        /// <summary>
        /// Convert the view model to a contract
        /// </summary>
        /// <returns>Macro event</returns>
        public Contract.MacroLib.MacroEvent ConvertToContract()
        {
            Contract.MacroLib.LoopEvent loopEvent = new Contract.MacroLib.LoopEvent()
            {
                Type = (ushort)this.Action,
                Count = (uint)this.Count
            };

            Contract.MacroLib.MacroEvent macroEvent = new Contract.MacroLib.MacroEvent()
            {
                Type = (uint)Contract.MacroLib.MacroEventType.Loop,
                Delay = (uint)this.Delay,
                Loop = loopEvent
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
            // Set count
            this.Count = (int)contract.Loop.Count;
        }
    }
}
