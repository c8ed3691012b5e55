/*
 * Launches one of a few built-in Windows programs when the device callback raises a shortcut
 * event. The handler subscribes to that event in its constructor, so it reacts only once it has
 * been built, here as a SimpleInjector singleton. For each event it looks up the program name,
 * builds a full path or a folder argument, and has the process helper run `cmd.exe /c start` as
 * the logged-in user. Unknown shortcuts and caught exceptions are written to the log and nothing
 * is started.
 */
using System;
using System.Collections.Generic;
using Common.DeviceCallbacks;
using Common.Internal;
using System.IO;
using Contract.MappingsLib;
using SimpleInjector;
using SimpleInjector.Packaging;
using Common.Host;

namespace Common.WindowsCommandHandlerLib
{
    public class WindowsCommandHandler
    {
        private readonly ITextLogger _logger;
        private readonly IWindowsCommandCallback _windowsCommandCallback;
        private readonly IProcessExtensions _processExtensions;
        /// <summary>
        /// Keys missing from this map never reach the launch code; they are logged as not part of
        /// the collection.
        /// </summary>
        private readonly Dictionary<WindowsShortcutAssignment, string> _windowsCommandCollection = new Dictionary<WindowsShortcutAssignment, string>
        {
            { WindowsShortcutAssignment.MSPaint, "mspaint" },
            { WindowsShortcutAssignment.Calculator, "calc" },
            { WindowsShortcutAssignment.Snipping_Tool, "snippingtool" },
            { WindowsShortcutAssignment.User_Directory, "explorer" },
            { WindowsShortcutAssignment.Notepad, "notepad" }
        };
        private const string _app = "cmd.exe";

        public WindowsCommandHandler(ITextLogger logger, IWindowsCommandCallback callback, IProcessExtensions processExtensions)
        {
            _logger = logger;
            _windowsCommandCallback = callback;
            _processExtensions = processExtensions;
            // Subscribing here is what activates the handler; until the container creates it,
            // events go unhandled.
            _windowsCommandCallback.WindowsCommandEvent += _windowsCommandCallback_WindowsCommandEvent;
        }

        private void _windowsCommandCallback_WindowsCommandEvent(WindowsShortcutAssignment type)
        {
            if (_windowsCommandCollection.ContainsKey(type))
            {
                var arguments = _windowsCommandCollection[type];

                try
                {
                    if (type == WindowsShortcutAssignment.User_Directory)
                    {
                        // For a user name X this gives `C:\Users\X\Documents`; if the process
                        // helper is null, the path becomes `C:\Users\\Documents`.
                        var user = $@"C:\Users\{_processExtensions?.LoggedInUser()}\Documents";
                        // A missing folder becomes an empty string, and the next line quotes it so
                        // a path with spaces stays one argument.
                        user = Directory.Exists(user) ? user : "";
                        user = $"\"{user}\"";
                        _processExtensions?.StartProcessAsCurrentUser(_app, $"/c start {arguments} {user}", null, false);
                    }
                    else
                    {
                        if (Environment.Is64BitOperatingSystem)
                        {
                            // `sysnative` lets a 32-bit process reach the 64-bit System32 rather
                            // than the redirected SysWOW64, giving paths such as
                            // `C:\Windows\sysnative\calc`.
                            arguments = Path.Combine(Environment.GetEnvironmentVariable("windir"), "sysnative", arguments);
                        }
                        else
                        {
                            arguments = Path.Combine(Environment.SystemDirectory, arguments);
                        }
                        _processExtensions?.StartProcessAsCurrentUser(_app, $"/c start {arguments}", null, false);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error($"_windowsCommandCallback_WindowsCommandEvent: {ex.Message}");
                }

            }
            else
            {
                _logger.Error($"_windowsCommandCallback_WindowsCommandEvent: {type} not part of collection.");
            }
        }
    }

    public class WindowsCommandHandlerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // The singleton lifestyle keeps one handler, so each event is handled by one
            // subscriber.
            container.Register<WindowsCommandHandler>(Lifestyle.Singleton);
        }
    }
}
