/*
 * Fetches the current macro shortcut through a command: Execute lets the resolver fill a
 * MacroShortcut passed by reference. It copies that shortcut into Result when the resolver reports
 * success; otherwise Error carries a fixed message.
 */
using Contract.MacroLib;
using Common.MacroLib;
using Common.Internal;

namespace Controller.MacroLib.Commands
{
    public class GetMacroShortcutCommand : IMacroCommand<MacroShortcut>
    {
        private readonly ITextLogger _logger;
        private MacroShortcut _shortcut;

        public GetMacroShortcutCommand(ITextLogger logger)
        {
            _logger = logger;
            Error = string.Empty;
            // Created up front so the resolver receives a freshly constructed instance, which it
            // may fill or replace through the ref parameter.
            _shortcut = new MacroShortcut();
        }

        public string Error { get; set; }

        /// <summary>
        /// Stays at its default until a successful Execute assigns _shortcut to it.
        /// </summary>
        public MacroShortcut Result { get; private set; }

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
                if (resolver.GetMacroShortcut(ref _shortcut))
                {
                    Result = _shortcut;
                }
                else
                {
                    Error = string.Format("GetMacroShortcut returned false");
                }
            }
            else
            {
                Error = "Resolver is null";
            }
        }
    }
}
