/*
 * Saves changes to an existing macro as a command: Execute passes the stored macro to the
 * resolver's Set. Result turns true on success, and Error names the macro on failure. The state
 * belongs to one request because the factory builds a new instance for each call.
 */
using Common.Internal;
using Common.MacroLib;
using Contract.MacroLib;

namespace Controller.MacroLib.Commands
{
    public class UpdateMacroCommand : IMacroCommand<bool>
    {
        private readonly Macro _item;
        private readonly ITextLogger _logger;

        public UpdateMacroCommand(ITextLogger logger, Macro item)
        {
            _logger = logger;
            _item = item;
            Result = false;
            Error = string.Empty;
        }

        public string Error { get; set; }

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
                if (resolver.Set(_item))
                {
                    Result = true;
                }
                else
                {
                    // Reads _item.Name; the controller rejects a null macro before this command is
                    // built.
                    Error = string.Format("Updated failed for {0}.", _item.Name);
                }
            }
            else {
                Error = "Resolver is null";
            }
        }
    }
}
