// Stand-in for Ixtelin.ActionService.BrisaRiaClient (vendor client of the Ixtelin Central tray
// program, which is not rebuilt here): it takes what an app hands to the tray program (its tray
// menu, feedback template and the devices a feedback report lists) and the pages the app asks it
// to show. No tray program runs here, so nothing is shown and its "exit" command (ExitApp) never
// comes.
using System;
using System.Collections.Generic;
using Contract.Central;

namespace Ixtelin.ActionService
{
    public class BrisaRiaClient
    {
        private readonly object _lock = new object();
        private readonly Dictionary<IxtelinApps, FeedbackData> _templates = new Dictionary<IxtelinApps, FeedbackData>();

#pragma warning disable 67 // no tray program runs, so it is never raised
        public event EventHandler<AppExitEventArgs> ExitApp;
#pragma warning restore 67

        public void SetFeedbackTemplate(IxtelinApps app, FeedbackData feedback)
        {
            lock (_lock)
            {
                _templates[app] = feedback ?? throw new ArgumentNullException(nameof(feedback));
            }
        }

        public void SetSystemTray(SystemTrayRoot root)
        {
            if (root == null)
                throw new ArgumentNullException(nameof(root));
        }

        public void AddFeedbackDevice(IxtelinDevice device)
        {
            if (device == null)
                throw new ArgumentNullException(nameof(device));
        }

        public void RemoveFeedbackDevice(IxtelinDevice device)
        {
            if (device == null)
                throw new ArgumentNullException(nameof(device));
        }

        public void ClearFeedbackDevices()
        {
        }

        /// <summary>The feedback page needs the app's template (SetFeedbackTemplate) first.</summary>
        public void ShowFeedbackPage(IxtelinAppsEnum app)
        {
            lock (_lock)
            {
                if (_templates.Count == 0)
                    throw new InvalidOperationException("No feedback template is set.");
            }
        }

        public void ShowPage(BrisaRiaPagesEnum page)
        {
        }
    }
}
