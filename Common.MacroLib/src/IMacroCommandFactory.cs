/*
 * Declares factory methods that build macro commands for listing, reading, saving, renaming,
 * deleting, importing, exporting, shortcut and new-name work. Each returns an IMacroCommand typed
 * by its result, so callers can run it through IMacroManager.ExecuteCommand.
 */
using System;
using System.Collections.Generic;
using Contract.Common;
using Contract.MacroLib;

namespace Common.MacroLib
{
    public interface IMacroCommandFactory
    {
        IMacroCommand<List<Macro>> GetAllNameIdCommand();
        IMacroCommand<List<Macro>> GetAllCommand();
        IMacroCommand<Macro> GetCommand(Guid parameter);
        IMacroCommand<bool> PutCommand(Macro parameter);
        IMacroCommand<bool> RenameCommand(Macro parameter);
        IMacroCommand<bool> PostCommand(Macro parameter);
        IMacroCommand<bool> DeleteCommand(Macro parameter);
        IMacroCommand<bool> DeleteAllCommand();
        IMacroCommand<bool> ImportCommand(string parameter);
        IMacroCommand<bool> ImportSynapse2MacroCommand(string parameter);
        /// <summary>
        /// ExportCommand is the only factory method here that takes two arguments: the macro Guid
        /// and the target path.
        /// </summary>
        IMacroCommand<bool> ExportCommand(Guid guid, string path);
        IMacroCommand<MacroShortcut> GetMacroShortcutCommand();
        IMacroCommand<bool> PutMacroShortcutCommand(MacroShortcut parameter);
        IMacroCommand<string> GetNewNameCommand();
    }
}
