/*
 * Builds a list of macros with name and identifier data. It uses the same index walk as the full
 * fetch but calls GetNameId for each entry.
 */
using System;
using System.Collections.Generic;

using Common.Internal;
using Common.MacroLib;
using Contract.MacroLib;

namespace Controller.MacroLib.Commands
{
    public class GetAllMacroNameIdCommand : IMacroCommand<List<Macro>>
    {
        #region Private Members

        private readonly ITextLogger _logger;
        /// <summary>
        /// The list is created once in the constructor and never cleared, so each Execute call
        /// appends to the entries gathered by earlier calls.
        /// </summary>
        private readonly List<Macro> _listMacro;

        #endregion

        #region Constructor
        public GetAllMacroNameIdCommand(ITextLogger logger)
        {
            _logger = logger;
            _listMacro = new List<Macro>();
            Error = string.Empty;
        }
        #endregion

        #region ICommand Members

        public string Error { get; set; }

        public List<Macro> Result
        {
            get { return _listMacro; }
        }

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
                var num = resolver.NumMacros();
                for (int i = 0; i < num; i++)
                {
                    Macro macro = new Macro();
                    if (resolver.GetNameId(i, ref macro))
                    {
                        _listMacro.Add(macro);
                    }
                    else
                    {
                        // Error gains one line per failed index and is replaced outright only when
                        // the resolver itself is null.
                        Error += string.Format("Get {0} failed " + Environment.NewLine, i);
                    }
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
