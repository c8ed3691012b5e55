/*
 * Stores a macro shortcut through a command: the shortcut given to the constructor is passed to
 * the resolver's SetMacroShortcut in Execute. Result becomes true on success, and otherwise Error
 * gets a fixed message.
 */
using Contract.MacroLib;
using Common.MacroLib;
using Common.Internal;

namespace Controller.MacroLib.Commands
{
    public class PutMacroShortcutCommand : IMacroCommand<bool>
    {
        private readonly ITextLogger _logger;
        private MacroShortcut _shortcut;

        public PutMacroShortcutCommand(ITextLogger logger, MacroShortcut shortcut)
        {
            _logger = logger;
            Error = string.Empty;
            _shortcut = shortcut;
        }

        public string Error { get; set; }

        /// <summary>
        /// Not set in the constructor, so it starts false and stays false unless SetMacroShortcut
        /// returns true.
        /// </summary>
        public bool Result { get; private set; }

        public bool CanExecute(IMacroManager item)
        {
            if (item != null)
            {
                return true;
            }

            return false;
        }

        public void Execute(IMacroResolver resolver)
        {
            if (resolver != null)
            {
                if (resolver.SetMacroShortcut(_shortcut))
                {
                    Result = true;
                }
                else
                {
                    // The message does not name the shortcut; the controller forwards it as-is in
                    // a 500 response.
                    Error = string.Format("SetMacroShortcut returned false");
                }
            }
            else
            {
                Error = "Resolver is null";
            }
        }
    }
}
