namespace Common.MacroLib
{
    /// <summary>
    /// Macro store for saved data (122 Resolver.Storage.MacroLib): the macros the user has, their
    /// import/export and the macro shortcut.
    /// </summary>
    public interface IDataMacroResolver : IMacroResolver
    {
    }
}
