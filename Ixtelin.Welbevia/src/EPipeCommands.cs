namespace Ixtelin.Welbevia
{
    /// <summary>
    /// The one-byte commands sent over the named pipe "IxtelinWelbeviaUI" to the running
    /// MainWindow (MainWindow.PipeServer reads a byte, InterpretePipeCommand turns it into this
    /// enum, ActOnPipeCommand acts on it). A second start of the client sends SHOW
    /// (SingleInstance.CheckIsRunning); the accounts service's shutdown sends EXIT
    /// (App._accounts_OnAppShutDown). An empty connection reads -1, which is no member and is
    /// ignored.
    /// </summary>
    public enum EPipeCommands
    {
        NONE = 0,
        SHOW = 1,
        MINIMIZE = 2,
        EXIT = 3,
    }
}
