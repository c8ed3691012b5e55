/*
 * Runs a macro export as a command: it holds the macro's Guid and a target path, and Execute asks
 * the resolver to export that macro to the path. The outcome is left in Result and Error, and
 * success is read from an empty Error.
 */
using Common.Internal;
using Common.MacroLib;
using System;

namespace Controller.MacroLib.Commands
{
    public class ExportMacroCommand : IMacroCommand<bool>
    {
        private readonly Guid _guid;
        private readonly string _path;
        private readonly ITextLogger _logger;

        public ExportMacroCommand(ITextLogger logger, Guid guid, string path)
        {
            _logger = logger;
            _guid = guid;
            _path = path;
            Error = string.Empty;
        }

        public string Error { get; set; }

        /// <summary>
        /// Not assigned in the constructor, so it starts at the bool default of false and turns
        /// true only when ExportMacro succeeds.
        /// </summary>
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
                if (resolver.ExportMacro(_guid, _path))
                {
                    Result = true;
                }
                else
                {
                    // Example: a failed export to a path p sets Error to "Export failed for p.",
                    // which the controller returns as the body of a 500 response.
                    Error = string.Format("Export failed for {0}.", _path);
                }
            }
            else
            {
                Error = "Resolver is null";
            }
        }
    }
}
