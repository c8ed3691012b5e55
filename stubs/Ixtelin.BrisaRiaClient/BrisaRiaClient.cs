// Stand-in for Ixtelin.ActionService.BrisaRiaClient (vendor client of the Ixtelin Central tray
// program, which is not rebuilt here): it keeps what an app hands to the tray program (its tray
// menu, feedback template and the devices a feedback report lists) and records the pages the app
// asks the tray program to show, in Requests. RequestExit stands for the tray program's "exit"
// command, which reaches the app as ExitApp.
using System;
using System.Collections.Generic;
using System.Linq;
using Contract.Central;

namespace Ixtelin.ActionService
{
    public class BrisaRiaClient : IDisposable
    {
        private readonly object _lock = new object();
        private readonly Dictionary<IxtelinApps, FeedbackData> _templates = new Dictionary<IxtelinApps, FeedbackData>();
        private readonly List<IxtelinDevice> _feedbackDevices = new List<IxtelinDevice>();
        private readonly List<string> _requests = new List<string>();
        private bool _disposed;

        public event EventHandler<AppExitEventArgs> ExitApp;

        public SystemTrayRoot SystemTray { get; private set; }

        public void SetFeedbackTemplate(IxtelinApps app, FeedbackData feedback)
        {
            lock (_lock)
            {
                ThrowIfDisposed();
                _templates[app] = feedback ?? throw new ArgumentNullException(nameof(feedback));
            }
        }

        public FeedbackData GetFeedbackTemplate(IxtelinApps app)
        {
            lock (_lock)
            {
                FeedbackData data;
                return _templates.TryGetValue(app, out data) ? data : null;
            }
        }

        public void SetSystemTray(SystemTrayRoot root)
        {
            lock (_lock)
            {
                ThrowIfDisposed();
                SystemTray = root ?? throw new ArgumentNullException(nameof(root));
            }
        }

        /// <summary>A device already listed (same vendor, product and edition) is not added twice.</summary>
        public void AddFeedbackDevice(IxtelinDevice device)
        {
            if (device == null)
                throw new ArgumentNullException(nameof(device));
            lock (_lock)
            {
                ThrowIfDisposed();
                if (!_feedbackDevices.Any(d => SameDevice(d, device)))
                    _feedbackDevices.Add(device);
            }
        }

        public void RemoveFeedbackDevice(IxtelinDevice device)
        {
            if (device == null)
                throw new ArgumentNullException(nameof(device));
            lock (_lock)
            {
                _feedbackDevices.RemoveAll(d => SameDevice(d, device));
            }
        }

        public void ClearFeedbackDevices()
        {
            lock (_lock)
            {
                _feedbackDevices.Clear();
            }
        }

        public IList<IxtelinDevice> GetFeedbackDevices()
        {
            lock (_lock)
            {
                return _feedbackDevices.ToList();
            }
        }

        /// <summary>The feedback page needs the app's template (SetFeedbackTemplate) first.</summary>
        public void ShowFeedbackPage(IxtelinAppsEnum app)
        {
            lock (_lock)
            {
                ThrowIfDisposed();
                if (_templates.Count == 0)
                    throw new InvalidOperationException("No feedback template is set.");
                _requests.Add("feedback:" + app);
            }
        }

        public void ShowPage(BrisaRiaPagesEnum page)
        {
            lock (_lock)
            {
                ThrowIfDisposed();
                _requests.Add("page:" + page);
            }
        }

        /// <summary>The requests made of the tray program, oldest first ("feedback:SYNAPSE", "page:Profile").</summary>
        public IList<string> Requests
        {
            get
            {
                lock (_lock)
                {
                    return _requests.ToList();
                }
            }
        }

        /// <summary>The tray program's exit command for the app of the tray root.</summary>
        public void RequestExit()
        {
            IxtelinApps app = SystemTray != null ? SystemTray.App : IxtelinApps.RCentral;
            ExitApp?.Invoke(this, new AppExitEventArgs(app));
        }

        public void Dispose()
        {
            lock (_lock)
            {
                _disposed = true;
                _feedbackDevices.Clear();
            }
        }

        private static bool SameDevice(IxtelinDevice a, IxtelinDevice b)
        {
            return a.Vid == b.Vid && a.Pid == b.Pid && a.Edition == b.Edition;
        }

        private void ThrowIfDisposed()
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(BrisaRiaClient));
        }
    }
}
