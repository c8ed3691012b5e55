namespace Welbevia.Macros.Plugins.Macro.EventModels
{
    using Welbevia.Macros.Plugins.Macro.EventViewModels;

    /// <summary>
    /// Model of a group
    /// </summary>
    internal class GroupModel : IMacroEventModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GroupModel()
        {
            // Type has no setter, so this value is fixed for every instance.
            this.Type = "Group";
            // Loop starts at 1 rather than the default 0, while Delay keeps 0.
            this.Loop = 1;
        }

        /// <summary>
        /// Getter/Setter for the type
        /// </summary>
        public string Type
        {
            get;
        }

        /// <summary>
        /// Getter/Setter for the delay
        /// </summary>
        public int Delay
        {
            get;
            set;
        }

        /// <summary>
        /// Getter/Setter for marco
        /// </summary>
        public MacroViewModel Macro
        {
            get;
            set;
        }

        /// <summary>
        /// Getter/Setter for loop
        /// </summary>
        public int Loop
        {
            get;
            set;
        }

        /// <summary>
        /// Getter for the discription
        /// </summary>
        public string Description
        {
            get
            {
                // With no macro assigned, Description is empty instead of throwing on a null
                // reference.
                if (this.Macro != null)
                {
                    return this.Macro.Name;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
    }
}
