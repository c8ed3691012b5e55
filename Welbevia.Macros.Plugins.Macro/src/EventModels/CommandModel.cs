namespace Welbevia.Macros.Plugins.Macro.EventModels
{
    using Welbevia.Macros.Common.TranslationHelper;

    /// <summary>
    /// Model of a command
    /// </summary>
    internal class CommandModel : IMacroEventModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandModel()
        {
            // Type has no setter, so this value is fixed for every instance.
            this.Type = "Command";
            // Command starts empty rather than null, so Description formats as the translated text
            // followed by " - " and nothing after.
            this.Command = string.Empty;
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
        /// Getter for the discription
        /// </summary>
        public string Description
        {
            // Return string
            get { return string.Format("{0} - {1}", TranslationManager.Instance.Translate("NoKeyBindsNotification") as string, this.Command); }
        }

        /// <summary>
        /// Getter/Setter for the command
        /// </summary>
        public string Command
        {
            get;
            set;
        }
    }
}
