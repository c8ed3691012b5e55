using Contract.Common;

namespace Common.OTFMacoRecorderLib
{
    /// <summary>
    /// Starts, stops or cancels recording an on-the-fly macro for a device; the recorded macro comes
    /// back through IMacroCallback.RecordOTFCompleted.
    /// </summary>
    public interface IOTFMacroRecorderImpl
    {
        void StartOTFMacro(Device device);
        void StopOTFMacro(Device device);
        void CancelOTFMacro(Device device);
    }
}
