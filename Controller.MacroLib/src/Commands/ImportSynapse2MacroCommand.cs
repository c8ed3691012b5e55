/*
 * Imports macros in the Synapse 2 format from a path as a command. Execute calls the resolver's
 * ImportSynapse2Macro and uses the size of the returned collection as the outcome, leaving Result
 * and Error for the caller.
 */
using Common.Internal;
using Common.MacroLib;

namespace Controller.MacroLib.Commands
{
    public class ImportSynapse2MacroCommand : IMacroCommand<bool>
    {
        private readonly string _path;
        private readonly ITextLogger _logger;

        public ImportSynapse2MacroCommand(ITextLogger logger, string path)
        {
            _logger = logger;
            _path = path;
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
                // Example: a path that yields three macros gives Count 3 and Result true, while an
                // empty collection sets Error to "Import failed for" followed by the path.
                if (resolver.ImportSynapse2Macro(_path).Count > 0)
                {
                    Result = true;
                }
                else
                {
                    Error = string.Format("Import failed for {0}.", _path);
                }
            }
            else
            {
                Error = "Resolver is null";
            }
        }
    }
}
