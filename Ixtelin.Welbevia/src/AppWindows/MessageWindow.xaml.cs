/*
 * Shows a topmost dialog for a Windows service that is not running, and lets the user try to start
 * it. The dialog closes with DialogResult true once the service runs, and with false when the user
 * closes it. StartService moves onto the dispatcher, asks the service to start through
 * TryStartService, then checks a new ServiceController every five seconds. It retries a limited
 * number of times and switches between the failure panel and the progress bar as it goes.
 */
using Ixtelin.Welbevia.Logging;
using System;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Threading;

namespace Ixtelin.Welbevia.AppWindows
{
    public partial class MessageWindow : System.Windows.Window
    {
        /// <summary>
        /// Kept only for its ServiceName. Each status check builds a new controller from that name,
        /// so it reads the current status instead of one cached from an earlier read.
        /// </summary>
        private ServiceController _service;

        /// <summary>
        /// Retry budget for StartService. It is tested with &gt;= 0 before it is decremented, so
        /// starting at 3 allows four more attempts (at 3, 2, 1 and 0).
        /// </summary>
        private int _maxTry = 3;

        public MessageWindow(ServiceController service)
        {
            InitializeComponent();
            _service = service;
            Topmost = true;
        }

        /// <summary>
        /// Returns false for any exception thrown by Start, after logging it. Only the general
        /// handler writes the exception details to the log.
        /// </summary>
        private bool TryStartService(ServiceController service)
        {
            try
            {
                RzLogger.WriteLine("Attempt to start the service...");
                service.Start();
            }
            catch (System.ServiceProcess.TimeoutException)
            {
                RzLogger.WriteLine("Could not start the service in attempt...");
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                RzLogger.WriteLine("Could not start the service in attempt...");
                return false;
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("Could not start the service in attempt..." + ex);
                return false;
            }
            return true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            WindowState = System.Windows.WindowState.Minimized;
        }

        private void Retrybtn_Click(object sender, RoutedEventArgs e)
        {
            // If the service already runs, the dialog closes as a success. Otherwise a start
            // attempt begins and the dialog stays open.
            if (new ServiceController(_service.ServiceName).Status != ServiceControllerStatus.Running)
            {
                StartService();
                return;
            }
            DialogResult = true;
        }

        public async Task StartService()
        {
            await Dispatcher.BeginInvoke(new Action(async () =>
            {
                FailedService.Visibility = Visibility.Collapsed;
                ProgressBar.Visibility = Visibility.Visible;
                bool started = true;
                // If the service already reports StartPending, Start is not called and the code
                // goes straight to polling.
                if (new ServiceController(_service.ServiceName).Status != ServiceControllerStatus.StartPending)
                {
                    started = TryStartService(_service);
                }
                if (started)
                {
                    // Up to six checks five seconds apart, about thirty seconds in all, stopping
                    // early on Running or Stopped.
                    for (int i = 0; i < 6; i++)
                    {
                        await Task.Delay(5000);
                        if (new ServiceController(_service.ServiceName).Status == ServiceControllerStatus.Running)
                        {
                            RzLogger.WriteLine(string.Format("Successfully started {0}", _service.ServiceName));
                            DialogResult = true;
                            break;
                        }
                        if (new ServiceController(_service.ServiceName).Status == ServiceControllerStatus.Stopped)
                        {
                            RzLogger.WriteLine(string.Format("{0} failed to start", _service.ServiceName));
                            break;
                        }
                        if (new ServiceController(_service.ServiceName).Status == ServiceControllerStatus.StartPending)
                        {
                            // Moving the counter back means checks made while the service is
                            // StartPending do not count toward the six.
                            i -= 1;
                        }
                    }
                    if (new ServiceController(_service.ServiceName).Status != ServiceControllerStatus.Running)
                    {
                        if (_maxTry >= 0)
                        {
                            _maxTry--;
                            RzLogger.WriteLine("Trying to start service again");
                            // Not awaited. The retry's body is queued on the dispatcher and runs
                            // after the two lines below, so it hides the failure panel that they
                            // have just shown.
                            StartService();
                        }
                        FailedService.Visibility = Visibility.Visible;
                        ProgressBar.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    FailedService.Visibility = Visibility.Visible;
                    ProgressBar.Visibility = Visibility.Collapsed;
                }
            }));
        }

        private void starwin_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
    }
}
