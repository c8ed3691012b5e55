namespace Welbevia.Macros.Plugins.Macro.EventViewModels
{
    using System.Collections.ObjectModel;
    using Welbevia.Macros.Common.MVVM;
    using Welbevia.Macros.Common.Utilities;
    using Welbevia.Macros.Plugins.Macro.EventModels;

    /// <summary>
    /// ViewModel of a mouse movement
    /// </summary>
    public class MouseMovementViewModel : ObservableObject, IMacroEventViewModel
    {
        /// <summary>
        /// Variables
        /// </summary>
        private MouseMovementModel mouseMovementM;
        private bool isSelected;

        /// <summary>
        /// Constructor
        /// </summary>
        public MouseMovementViewModel()
        {
            // Mouse movement model
            this.mouseMovementM = new MouseMovementModel();
            // Not selected
            this.isSelected = false;
        }

        /// <summary>
        /// Getter for the type
        /// </summary>
        public string Type
        {
            get { return this.mouseMovementM.Type; }
        }

        /// <summary>
        /// Getter/Setter for the delay
        /// </summary>
        public int Delay
        {
            get { return this.mouseMovementM.Delay; }
            set
            {
                this.mouseMovementM.Delay = DelayLimitation.Validate(value);
                // Event for delay
                this.RaisePropertyChanged("Delay");
            }
        }

        /// <summary>
        /// Getter for the discription
        /// </summary>
        public string Description
        {
            get { return this.mouseMovementM.Description; }
        }

        /// <summary>
        /// Getter/Setter for the mouse movement points
        /// </summary>
        public ObservableCollection<MouseMovementPointViewModel> MouseMovementPoints
        {
            get { return this.mouseMovementM.MouseMovementPoints; }
            set
            {
                this.mouseMovementM.MouseMovementPoints = value;

                // Event for duration
                this.RaisePropertyChanged("Duration");

                // Event for mouse movement points
                this.RaisePropertyChanged("MouseMovementPoints");
            }
        }

        /// <summary>
        /// Getter/Setter for the duration
        /// </summary>
        public int Duration
        {
            get { return this.mouseMovementM.Duration; }
            set
            {
                this.mouseMovementM.Duration = value;
                // Event for duration
                this.RaisePropertyChanged("Duration");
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
                if (!this.isSelected)
                {
                    this.RaisePropertyChanged("Duration");
                }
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
        /// Getter/Setter for the selected point
        /// </summary>
        public MouseMovementPointViewModel SelectedPoint
        {
            get { return this.mouseMovementM.SelectedPoint; }
            set
            {
                this.mouseMovementM.SelectedPoint = value;
                // Event for selected point
                this.RaisePropertyChanged("SelectedPoint");
            }
        }

        /// <summary>
        /// Convert the view model to a contract
        /// </summary>
        /// <returns>Macro event</returns>
        public Contract.MacroLib.MacroEvent ConvertToContract()
        {
            Contract.MacroLib.MacroEvent mouseMovementEvent = new Contract.MacroLib.MacroEvent()
            {
                Type = (uint)Contract.MacroLib.MacroEventType.MouseMovement,
            };

            mouseMovementEvent.Delay = (uint)this.Delay;

            foreach (MouseMovementPointViewModel mouseMovementPoint in this.MouseMovementPoints)
            {
                mouseMovementEvent.MouseMovement.Add(mouseMovementPoint.ConvertToContract());
            }

            return mouseMovementEvent;
        }

        /// <summary>
        /// Load the contract
        /// </summary>
        /// <param name="contract">Contract</param>
        public void LoadContract(Contract.MacroLib.MacroEvent contract)
        {
            // Set delay
            this.Delay = (int)contract.Delay;
            contract.MouseMovement.ForEach(i =>
            {
                var point = new MouseMovementPointViewModel();
                point.LoadContract(i);
                this.MouseMovementPoints.Add(point);
            });
        }
    }
}
