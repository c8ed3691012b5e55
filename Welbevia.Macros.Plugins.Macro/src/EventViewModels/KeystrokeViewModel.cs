namespace Welbevia.Macros.Plugins.Macro.EventViewModels
{
    using Welbevia.Macros.Common.MVVM;
    using Welbevia.Macros.Common.Utilities;
    using Welbevia.Macros.Plugins.Macro.EventModels;

    /// <summary>
    /// ViewModel of a keystroke event
    /// </summary>
    public class KeystrokeViewModel : ObservableObject, IMacroEventViewModel
    {
        /// <summary>
        /// Variables
        /// </summary>
        private KeystrokeModel keystrokeM;
        private bool isSelected;
        private KeystrokeViewModel linkedKeystrokeVM;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="action">Action</param>
        public KeystrokeViewModel(int action)
        {
            // Keystroke model
            this.keystrokeM = new KeystrokeModel(action);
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
            get { return this.keystrokeM.Type; }
        }

        /// <summary>
        /// Getter/Setter for the delay
        /// </summary>
        public int Delay
        {
            get { return this.keystrokeM.Delay; }
            set
            {
                this.keystrokeM.Delay = DelayLimitation.Validate(value);
                // Event for delay
                this.RaisePropertyChanged("Delay");
            }
        }

        /// <summary>
        /// Getter for the discription
        /// </summary>
        public string Description
        {
            get { return this.keystrokeM.Description; }
            set
            {
                string[] descriptor = value.Split();

                if (descriptor.Length != 2)
                {
                    return;
                }

                int number = 0;
                if (int.TryParse(descriptor[0], out number))
                {
                    this.Key = number;
                    if (this.linkedKeystrokeVM != null)
                    {
                        this.linkedKeystrokeVM.Key = number;
                    }
                }

                bool ext = false;
                if (bool.TryParse(descriptor[1], out ext))
                {
                    this.IsExtended = ext;
                    if (this.linkedKeystrokeVM != null)
                    {
                        this.linkedKeystrokeVM.IsExtended = ext;
                    }
                }

                // Event for key
                this.RaisePropertyChanged("Key");

                // Event for description
                this.RaisePropertyChanged("Description");
            }
        }

        /// <summary>
        /// Getter/Setter for status selected
        /// </summary>
        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                if (this.isSelected != value)
                {
                    this.isSelected = value;
                    // Event for is selected
                    this.RaisePropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Getter/Setter for the linked event
        /// </summary>
        public IMacroEventViewModel LinkedViewModel
        {
            get { return this.linkedKeystrokeVM; }
            set
            {
                this.linkedKeystrokeVM = value as KeystrokeViewModel;
                // Event for linked view model
                this.RaisePropertyChanged("LinkedViewModel");
            }
        }

        /// <summary>
        /// Getter of the action
        /// </summary>
        public int Action
        {
            get { return this.keystrokeM.Action; }
        }

        /// <summary>
        /// Getter/Setter for the key
        /// </summary>
        public int Key
        {
            get { return this.keystrokeM.Key; }
            set
            {
                this.keystrokeM.Key = value;
                if (this.linkedKeystrokeVM != null)
                {
                    if (this.linkedKeystrokeVM.Key != value)
                    {
                        this.linkedKeystrokeVM.Key = value;
                    }
                }
                // Event for key
                this.RaisePropertyChanged("Key");
                // Event for description
                this.RaisePropertyChanged("Description");
            }
        }

        /// <summary>
        /// Getter/Setter for is extended
        /// </summary>
        public bool IsExtended
        {
            get { return this.keystrokeM.IsExtended; }
            set
            {
                this.keystrokeM.IsExtended = value;
                // Event for isextended
                this.RaisePropertyChanged("IsExtended");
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
            Contract.MacroLib.KeyBoardEvent keyboardEvent = new Contract.MacroLib.KeyBoardEvent()
            {
                Makecode = (ushort)this.Key,
                State = (ushort)this.Action,
                IsExtended = this.IsExtended
            };

            Contract.MacroLib.MacroEvent macroEvent = new Contract.MacroLib.MacroEvent()
            {
                Type = (uint)Contract.MacroLib.MacroEventType.KeyEvent,
                Delay = (uint)this.Delay,
                KeyEvent = keyboardEvent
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
            // Set key
            this.Key = contract.KeyEvent.Makecode;
            // Set is extended
            this.IsExtended = contract.KeyEvent.IsExtended;
        }
    }
}
