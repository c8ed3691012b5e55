/*
 * Forwards a Windows shortcut assignment, with no device handle, to WindowsCommandEvent when
 * anything subscribes.
 */
using Common.DeviceCallbacks;
using Contract.MappingsLib;

namespace Hub.DeviceEvents
{
    public class WindowsCommandCallback : IWindowsCommandCallback
    {
        public event OnWindowsCommand WindowsCommandEvent;

        public void WindowsCommand(WindowsShortcutAssignment type)
        {
            WindowsCommandEvent?.Invoke(type);
        }
    }
}
