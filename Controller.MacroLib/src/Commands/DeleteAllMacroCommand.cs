/*
 * Wraps a delete-all request as a command object: a caller checks CanExecute against a manager,
 * and Execute then receives a resolver. The outcome is left in Result and Error for the caller to
 * read afterwards. Result stays false and Error stays empty until Execute runs.
 */
using Common.Internal;
using Common.MacroLib;

namespace Controller.MacroLib.Commands
{
    public class DeleteAllMacroCommand : IMacroCommand<bool>
    {
        private readonly ITextLogger _logger;

        public DeleteAllMacroCommand(ITextLogger logger)
        {
            _logger = logger;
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
                // A false return leaves Result false and puts a message in Error, which the
                // controller treats as the failure signal.
                if (resolver.DeleteAll())
                {
                    Result = true;
                }
                else
                {
                    Error = "Delete all failed";
                }
            }
            else
            {
                Error = "Resolver is null";
            }
        }
    }
}
