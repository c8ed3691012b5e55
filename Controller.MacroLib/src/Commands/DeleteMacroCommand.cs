/*
 * Carries one macro through a delete request: the macro is given at construction, and Execute
 * passes it to the resolver's Delete. The outcome is kept in Result and Error for the caller to
 * read, and an empty Error after Execute means success.
 */
using Common.Internal;
using Common.MacroLib;
using Contract.MacroLib;

namespace Controller.MacroLib.Commands
{
    public class DeleteMacroCommand : IMacroCommand<bool>
    {
        private readonly Macro _item;
        private readonly ITextLogger _logger;

        public DeleteMacroCommand(ITextLogger logger, Macro item)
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
                if (resolver.Delete(_item))
                {
                    Result = true;
                }
                else
                {
                    // Reads _item.Name; the controller rejects a null macro before this command is
                    // built, so on that path the macro here is not null.
                    Error = string.Format("Delete failed for {0}.", _item.Name);
                }
            }
            else {
                Error = "Resolver is null";
            }
        }
    }
}
