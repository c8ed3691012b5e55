/*
 * Builds the command objects the macro controller executes, creating a fresh instance on each call
 * and giving each one the logger this factory was constructed with. Because every method returns a
 * new object, a command's Result and Error belong to a single request, even though the factory
 * itself is registered as one shared instance. Parameters are passed through unchecked; the
 * controller guards against null macros and empty paths before calling in.
 */
using Common.Internal;
using Common.MacroLib;
using Contract.MacroLib;
using System;
using System.Collections.Generic;

namespace Controller.MacroLib
{
    public class MacroCommandFactory : IMacroCommandFactory
    {
        private readonly ITextLogger _logger;

        public MacroCommandFactory(ITextLogger logger)
        {
            _logger = logger;
        }

        public IMacroCommand<List<Macro>> GetAllNameIdCommand()
        {
            return new Commands.GetAllMacroNameIdCommand(_logger);
        }

        public IMacroCommand<List<Macro>> GetAllCommand()
        {
            return new Commands.GetAllMacroCommand(_logger);
        }

        public IMacroCommand<Macro> GetCommand(Guid parameter)
        {
            return new Commands.GetMacroCommand(_logger, parameter);
        }

        /// <summary>
        /// The controller's add action comes here: PostCommand builds an AddNewMacroCommand around
        /// the posted macro.
        /// </summary>
        public IMacroCommand<bool> PostCommand(Macro parameter)
        {
            return new Commands.AddNewMacroCommand(_logger, parameter);
        }

        public IMacroCommand<bool> DeleteCommand(Macro parameter)
        {
            return new Commands.DeleteMacroCommand(_logger, parameter);
        }

        public IMacroCommand<bool> DeleteAllCommand()
        {
            return new Commands.DeleteAllMacroCommand(_logger);
        }

        /// <summary>
        /// PutCommand is the update path; it builds an UpdateMacroCommand, whose Execute calls the
        /// resolver's Set.
        /// </summary>
        public IMacroCommand<bool> PutCommand(Macro parameter)
        {
            return new Commands.UpdateMacroCommand(_logger, parameter);
        }

        public IMacroCommand<bool> RenameCommand(Macro parameter)
        {
            return new Commands.RenameMacroCommand(_logger, parameter);
        }

        public IMacroCommand<bool> ImportCommand(string parameter)
        {
            return new Commands.ImportMacroCommand(_logger, parameter);
        }

        /// <summary>
        /// Same path-only shape as ImportCommand, but the command it builds succeeds only when the
        /// Synapse 2 import yields at least one macro.
        /// </summary>
        public IMacroCommand<bool> ImportSynapse2MacroCommand(string parameter)
        {
            return new Commands.ImportSynapse2MacroCommand(_logger, parameter);
        }

        public IMacroCommand<bool> ExportCommand(Guid guid, string path)
        {
            // Argument order is kept: the Guid picks the macro and the path is the export target.
            return new Commands.ExportMacroCommand(_logger, guid, path);
        }

        public IMacroCommand<MacroShortcut> GetMacroShortcutCommand()
        {
            return new Commands.GetMacroShortcutCommand(_logger);
        }

        public IMacroCommand<bool> PutMacroShortcutCommand(MacroShortcut parameter)
        {
            return new Commands.PutMacroShortcutCommand(_logger, parameter);
        }

        public IMacroCommand<string> GetNewNameCommand()
        {
            return new Commands.GetNewNameCommand(_logger);
        }
    }
}
