/*
 * Asks the resolver for a new macro name through a command. The name comes back through a ref
 * string and is copied to Result when the resolver returns true; otherwise Error is set.
 */
using Contract.MacroLib;
using Common.MacroLib;
using Common.Internal;

namespace Controller.MacroLib.Commands
{
    public class GetNewNameCommand : IMacroCommand<string>
    {
        private readonly ITextLogger _logger;
        /// <summary>
        /// Starts null; the resolver writes the name into it through the ref argument in Execute.
        /// </summary>
        private string _newName;

        public GetNewNameCommand(ITextLogger logger)
        {
            _logger = logger;
            Error = string.Empty;
        }

        public string Error { get; set; }

        /// <summary>
        /// Null until Execute succeeds; the controller returns it only when Error is still empty.
        /// </summary>
        public string Result { get; private set; }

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
                if (resolver.GetNewName(ref _newName))
                {
                    Result = _newName;
                }
                else
                {
                    Error = string.Format("GetNewName returned false");
                }
            }
            else {
                Error = "Resolver is null";
            }
        }
    }
}
