/*
 * Looks up one macro by its Guid. Execute hands the resolver a new Macro with just the Guid
 * assigned and, on success, stores that instance as Result.
 */
using System;

using Contract.MacroLib;
using Common.Internal;
using Common.MacroLib;

namespace Controller.MacroLib.Commands
{
    public class GetMacroCommand : IMacroCommand<Macro>
    {
        private readonly Guid _guid;
        private readonly ITextLogger _logger;

        #region Constructor
        public GetMacroCommand(ITextLogger logger, Guid parameter)
        {
            _logger = logger;
            _guid = parameter;
            Error = string.Empty;
        }
        #endregion

        #region ICommand Members

        public string Error { get; set; }

        /// <summary>
        /// The constructor does not set Result, so it keeps its default value until an Execute call
        /// succeeds.
        /// </summary>
        public Macro Result { get; private set; }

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
                Macro macro = new Macro();
                macro.Guid = _guid;
                // Passing by reference lets the resolver fill or replace the macro, and whatever
                // instance comes back becomes Result.
                if (resolver.Get(ref macro))
                {
                    Result = macro;
                }
                else
                {
                    Error = string.Format("Get failed for {0}.", _guid);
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
