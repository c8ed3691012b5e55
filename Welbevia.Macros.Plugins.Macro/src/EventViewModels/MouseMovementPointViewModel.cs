namespace Welbevia.Macros.Plugins.Macro.EventViewModels
{
    using System.Windows;
    using Welbevia.Macros.Common.MVVM;
    using Welbevia.Macros.Plugins.Macro.EventModels;

    /// <summary>
    /// ViewModel of a mouse movement point
    /// </summary>
    public class MouseMovementPointViewModel : ObservableObject
    {
        /// <summary>
        /// Variables
        /// </summary>
        private MouseMovementPointModel mouseMovementPointM;
        private const double driverConstant = 65535;

        /// <summary>
        /// Constructor
        /// </summary>
        public MouseMovementPointViewModel()
        {
            // Mouse movement point model
            this.mouseMovementPointM = new MouseMovementPointModel();
        }

        /// <summary>
        /// Getter/Setter for the type
        /// </summary>
        public uint Type
        {
            get { return this.mouseMovementPointM.Type; }
            set
            {
                this.mouseMovementPointM.Type = value;
                // Event for type
                this.RaisePropertyChanged("Type");
            }
        }

        /// <summary>
        /// Getter/Setter for the X position
        /// </summary>
        public int X
        {
            get { return this.mouseMovementPointM.X; }
            set
            {
                this.mouseMovementPointM.X = value;
                // Event for the x position
                this.RaisePropertyChanged("X");
            }
        }

        /// <summary>
        /// Getter/Setter for the Y position
        /// </summary>
        public int Y
        {
            get { return this.mouseMovementPointM.Y; }
            set
            {
                this.mouseMovementPointM.Y = value;
                // Event for y position
                this.RaisePropertyChanged("Y");
            }
        }

        /// <summary>
        /// Getter/Setter for the delay
        /// </summary>
        public int Delay
        {
            get { return this.mouseMovementPointM.Delay; }
            set
            {
                this.mouseMovementPointM.Delay = value;
                // Event for delay
                this.RaisePropertyChanged("Delay");
            }
        }

        /// <summary>
        /// Convert the view model to a contract
        /// </summary>
        /// <returns>Macro event</returns>
        public Contract.MacroLib.MouseMovementEvent ConvertToContract()
        {
            // Get device dpi
            var dpiAwareness = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;

            if (this.Type == (uint)Welbevia.Macros.Common.Utilities.MovementType.Relative)
            {
                Contract.MacroLib.MouseMovementEvent contractMouseMovementEvent = new Contract.MacroLib.MouseMovementEvent()
                {
                    Type = this.Type,
                    X = this.X,
                    Y = this.Y,
                    Delay = (uint)this.Delay
                };

                return contractMouseMovementEvent;
            }

            Contract.MacroLib.MouseMovementEvent contractMouseMovementEvent_Normal = new Contract.MacroLib.MouseMovementEvent()
            {
                Type = this.Type,
                X = (int)((double)(this.X * driverConstant) / (SystemParameters.PrimaryScreenWidth * dpiAwareness.M11)),
                Y = (int)((double)(this.Y * driverConstant) / (SystemParameters.PrimaryScreenHeight * dpiAwareness.M22)),
                Delay = (uint)this.Delay
            };

            return contractMouseMovementEvent_Normal;
        }

        /// <summary>
        /// Load the contract
        /// </summary>
        /// <param name="contract">Contract</param>
        public void LoadContract(Contract.MacroLib.MouseMovementEvent contract)
        {
            // Get device dpi, default scale when no window is presented yet
            var dpiAwareness = System.Windows.Media.Matrix.Identity;
            var presentationSource = Application.Current.MainWindow == null ? null : PresentationSource.FromVisual(Application.Current.MainWindow);
            if (presentationSource != null)
            {
                dpiAwareness = presentationSource.CompositionTarget.TransformToDevice;
            }

            // Set type
            this.Type = contract.Type;

            if (this.Type == (uint)Welbevia.Macros.Common.Utilities.MovementType.Relative)
            {
                this.X = contract.X;
                this.Y = contract.Y;
            }
            else
            {
                this.X = (int)(contract.X * (SystemParameters.PrimaryScreenWidth * dpiAwareness.M11) / driverConstant);
                this.Y = (int)(contract.Y * (SystemParameters.PrimaryScreenHeight * dpiAwareness.M22) / driverConstant);
            }

            // Set delay
            this.Delay = (int)contract.Delay;
        }
    }
}
