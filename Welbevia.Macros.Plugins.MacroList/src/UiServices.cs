/*
 * Shows a wait cursor until the dispatcher goes idle. SetBusyState overrides the mouse cursor and
 * starts a zero-interval timer at ApplicationIdle priority, and that timer clears the cursor once
 * pending work has run.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Application = System.Windows.Application;

namespace Welbevia.Macros.Plugins.MacroList
{
    public static class UiServices
    {
        private static bool IsBusy;

        public static void SetBusyState()
        {
            SetBusyState(true);
        }

        private static void SetBusyState(bool busy)
        {
            // Calls made while already busy do nothing, so a timer is only created on the change
            // to busy.
            if (busy != IsBusy)
            {
                IsBusy = busy;
                Mouse.OverrideCursor = busy ? Cursors.Wait : null;

                if (IsBusy)
                {
                    new DispatcherTimer(TimeSpan.FromSeconds(0), DispatcherPriority.ApplicationIdle, dispatcherTimer_Tick, Application.Current.Dispatcher);
                }
            }
        }

        private static void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            if (sender is DispatcherTimer timer)
            {
                SetBusyState(false);
                // Stopping the timer keeps the tick from repeating after the cursor is reset.
                timer.Stop();
            }
        }
    }
}
