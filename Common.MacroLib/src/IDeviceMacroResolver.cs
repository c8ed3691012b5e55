namespace Common.MacroLib
{
    /// <summary>
    /// Macro side of the connected devices: the macros the device layer plays back. MacroManager
    /// adds, sets and deletes each macro here as well as in the data store.
    /// </summary>
    public interface IDeviceMacroResolver : IMacroResolver
    {
    }
}
