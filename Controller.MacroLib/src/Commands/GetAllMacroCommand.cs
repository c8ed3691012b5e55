/*
 * Collects every macro the resolver reports by walking indices from zero up to its count and
 * fetching each one into a fresh Macro. Successes go into the Result list, and each failing index
 * appends a line to Error, so one bad entry does not stop the rest.
 */
using System;
using System.Collections.Generic;

using Contract.MacroLib;
using Common.Internal;
using Common.MacroLib;

namespace Controller.MacroLib.Commands
{
    public class GetAllMacroCommand : IMacroCommand<List<Macro>>
    {
        #region Private Members

        private readonly ITextLogger _logger;
        private readonly List<Macro> _listMacro;

        #endregion

        #region Constructor
        public GetAllMacroCommand(ITextLogger logger)
        {
            _logger = logger;
            _listMacro = new List<Macro>();
            Error = string.Empty;
        }
        #endregion

        #region ICommand Members

        public string Error { get; set; }

        public List<Macro> Result { get { return _listMacro; } }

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
                    // A new instance per index keeps each list entry separate from those already
                    // added.
                    Macro macro = new Macro();
                    if (resolver.Get(i,ref macro))
                    {
                        _listMacro.Add(macro);
                    }
                    else
                    {
                        // For example, with three macros where index 1 fails, Result holds two
                        // macros and Error reads "Get 1 failed " followed by a newline.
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
