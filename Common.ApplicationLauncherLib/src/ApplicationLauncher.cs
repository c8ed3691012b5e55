/*
 * Starts a program or opens a URL when the launch callback raises an event for a registered group.
 * The constructor subscribes OnLaunchProgram to that event, and Register appends groups to the
 * injected list. The handler searches that list by Guid each time an event arrives, so groups
 * added after construction are still found. The chosen target is run through cmd.exe start as the
 * current user.
 */
using Common.DeviceCallbacks;
using Common.Host;
using Common.Internal;
using Contract.MappingsLib;
using System;
using System.Linq;
namespace Common.ApplicationLauncherLib
{
    public class ApplicationLauncher : IRegisterLaunchGroup
    {
        private readonly ITextLogger _logger;
        private readonly IProcessExtensions _processExtensions;
        private readonly ILaunchProgramCallback _launchCallback;
        private readonly ThreadSafeList<LaunchGroup> _launchGroups;
        public ApplicationLauncher(
                    ITextLogger logger,
                    ILaunchProgramCallback callback,
                    GlobalLaunchProgramList launchGroups,
                    IProcessExtensions processExtension
                   )
        {

            _logger = logger;
            _launchCallback = callback;
            _launchGroups = launchGroups;
            _processExtensions = processExtension;

            _launchCallback.LaunchProgramEvent += OnLaunchProgram;
        }
        /*
         * When a notification sends a launch event
         * and a registered group has the given ID:
         * Start the application or open the URL
         */
        private void OnLaunchProgram(long handle, Guid guid)
        {
            try
            {
                LaunchGroup group = null;
                foreach (LaunchGroup element in _launchGroups.List)
                {
                    // The first group whose Id matches wins, so any later group with the same Id
                    // is never launched.
                    if (element.Id.Equals(guid))
                    {
                        group = element;
                        _logger.Info(string.Format("OnLaunchProgram: Application found - {0}", group.Path));
                        break;
                    }
                }

                if (group == null)
                {
                    return;
                }

                if (group.Path == string.Empty && group.Url == string.Empty)
                {
                    _logger.Error(string.Format("OnLaunchProgram: Path and URL is empty."));
                    return;
                }

                string url = group.Url;
                if (url != string.Empty && !url.Contains(":"))
                {
                    url = "http://" + url;
                }

                // start a new web browser using default, allowing the user to select a default browser
                // start process using current user
                string target = (group.Url != string.Empty ? url : group.Path).Replace("\"", string.Empty);
                // The empty quoted first argument fills start's window-title slot, so the quoted
                // target is run rather than taken as the title. Stripping quotes keeps the target
                // from closing its own quotes early.
                string path = "\"\"  \"" + target + "\"";

                _processExtensions.StartProcessAsCurrentUser("cmd.exe", "/c start " + path);
            }
            catch (Exception e)
            {
                // Errors are logged, not rethrown, so they do not reach the event's raiser.
                _logger.Error(string.Format("OnLaunchProgram: {0}", e.Message));
            }

        }
        public bool Register(LaunchGroup item)
        {
            _launchGroups.Add(item);
            return true;
        }
    }
}
