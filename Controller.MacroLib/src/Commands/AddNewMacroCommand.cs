/*
 * Wraps the addition of one macro as a command: the constructor captures the macro, Execute passes
 * it to the resolver, and the caller reads the outcome back through Result and Error afterwards.
 */
using Contract.MacroLib;
using Common.Internal;
using Common.MacroLib;

namespace Controller.MacroLib.Commands
{
    public class AddNewMacroCommand : IMacroCommand<bool>
    {
        private readonly Macro _item;
        private readonly ITextLogger _logger;

        #region Constructor
        public AddNewMacroCommand(ITextLogger logger, Macro item)
        {
            _logger = logger;
            _item = item;
            // Result stays false and Error stays empty until Execute either succeeds or records
            // why it could not add the macro.
            Result = false;
            Error = string.Empty;
        }
        #endregion

        #region ICommand Members

        public string Error { get; set; }

        public bool Result { get; private set; }

        public bool CanExecute(IMacroManager item)
        {
            if (item != null)
                return true;
            return false;
        }

        public void Execute(IMacroResolver resolver)
        {
            if (resolver != null)
            {
                if (resolver.Add(_item))
                {
                    Result = true;
                }
                else
                {
                    // Building this message reads _item.Name, so the macro given to the
                    // constructor must not be null when the add fails.
                    Error = string.Format("Add failed for {0}.", _item.Name);
                }
            }
            else
            {
                Error = "Resolver is null";
            }
        }
        #endregion
    }
}
