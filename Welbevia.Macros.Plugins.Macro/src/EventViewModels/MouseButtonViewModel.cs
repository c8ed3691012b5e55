namespace Welbevia.Macros.Plugins.Macro.EventViewModels
{
    using Welbevia.Macros.Common.MVVM;
    using Welbevia.Macros.Common.Utilities;
    using Welbevia.Macros.Plugins.Macro.EventModels;

    /// <summary>
    /// ViewModel of a mouse button
    /// </summary>
    public class MouseButtonViewModel : ObservableObject, IMacroEventViewModel
    {
        /// <summary>
        /// Variables
        /// </summary>
        private MouseButtonModel mouseButtonM;
        private bool isSelected;
        private MouseButtonViewModel linkedMouseButtonVM;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="action">Action</param>
        public MouseButtonViewModel(int action)
        {
            // Mouse button model
            this.mouseButtonM = new MouseButtonModel(action);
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
            get { return this.mouseButtonM.Type; }
        }

        /// <summary>
        /// Getter/Setter for the delay
        /// </summary>
        public int Delay
        {
            get { return this.mouseButtonM.Delay; }
            set
            {
                this.mouseButtonM.Delay = DelayLimitation.Validate(value);
                // Event for delay
                this.RaisePropertyChanged("Delay");
            }
        }

        /// <summary>
        /// Getter/Setter for the discription
        /// </summary>
        public string Description
        {
            get { return this.mouseButtonM.Description; }
            set
            {
                int number = 0;
                if (int.TryParse(value, out number))
                {
                    this.Button = number;
                }

                // Event for button
                this.RaisePropertyChanged("Button");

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
            get { return this.linkedMouseButtonVM; }
            set
            {
                this.linkedMouseButtonVM = value as MouseButtonViewModel;
                // Event for linked view model
                this.RaisePropertyChanged("LinkedViewModel");
            }
        }

        /// <summary>
        /// Getter of the action
        /// </summary>
        public int Action
        {
            get { return this.mouseButtonM.Action; }
        }

        /// <summary>
        /// Getter/Setter for the button
        /// </summary>
        public int Button
        {
            get { return this.mouseButtonM.Button; }
            set
            {
                this.mouseButtonM.Button = value;
                if (this.linkedMouseButtonVM != null)
                {
                    if (this.linkedMouseButtonVM.Button != value)
                    {
                        this.linkedMouseButtonVM.Button = value;
                    }
                }
                // Event for button
                this.RaisePropertyChanged("Button");
                // Event for description
                this.RaisePropertyChanged("Description");
            }
        }

        /// <summary>
        /// Getter/Setter for the linked mouse button
        /// </summary>
        public MouseButtonViewModel LinkdMouseButtonVM
        {
            get { return this.linkedMouseButtonVM; }
            set
            {
                this.linkedMouseButtonVM = value;
                // Event for linkdMouseButtonVM
                this.RaisePropertyChanged("LinkdMouseButtonVM");
            }
        }

        /// <summary>
        /// Convert the view model to a contract
        /// </summary>
        /// <returns>Macro event</returns>
        public Contract.MacroLib.MacroEvent ConvertToContract()
        {
            Contract.MacroLib.MouseButtonEvent mouseEvent = new Contract.MacroLib.MouseButtonEvent()
            {
                MouseButton = (ushort)this.Button,
                State = (ushort)this.Action
            };

            Contract.MacroLib.MacroEvent macroEvent = new Contract.MacroLib.MacroEvent()
            {
                Type = (uint)Contract.MacroLib.MacroEventType.MouseEvent,
                Delay = (uint)this.Delay,
                MouseEvent = mouseEvent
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
            // Set button
            this.Button = contract.MouseEvent.MouseButton;
        }
    }
}
