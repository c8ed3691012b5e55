// Stand-in for Ixtelin.ActionService.AppExitEventArgs (vendor client of the Ixtelin Central tray
// program, not in the repo): the tray program asks the registered app to exit.
using System;

namespace Ixtelin.ActionService
{
    public class AppExitEventArgs : EventArgs
    {
        public AppExitEventArgs(IxtelinApps app)
        {
            App = app;
        }

        public IxtelinApps App { get; }
    }
}
