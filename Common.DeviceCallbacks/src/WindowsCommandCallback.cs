/*
 * Declares a Windows command notification that carries only a WindowsShortcutAssignment, with no
 * device handle.
 */
using Contract.MappingsLib;

namespace Common.DeviceCallbacks
{
    public delegate void OnWindowsCommand(WindowsShortcutAssignment type);

    public interface IWindowsCommandCallback
    {
        event OnWindowsCommand WindowsCommandEvent;
        void WindowsCommand(WindowsShortcutAssignment type);
    }
}
