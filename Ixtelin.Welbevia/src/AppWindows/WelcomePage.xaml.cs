using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using System;
using System.Windows;

namespace Ixtelin.Welbevia.AppWindows
{
    /// <summary>
    /// The window App.Application_Startup opens (as StartupUri) while ApplicationSetting.IsStartUp
    /// is "0". Going on records the first start as done, so later starts open the main window
    /// directly, and opens the main window in its place.
    /// </summary>
    public partial class WelcomePage : Window
    {
        public WelcomePage()
        {
            InitializeComponent();
        }

        private void btnGetStarted_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ApplicationSetting.GetApplicationSettingInstance().IsStartUp = "1";
                ApplicationSetting.GetApplicationSettingInstance().WelcomeDismiss = "1";
                UtilityFunctions.UpdateSetting();

                MainWindow window = new MainWindow();
                Application.Current.MainWindow = window;
                window.Show();
                window.Activate();
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("Error while opening the main window from the welcome page" + ex);
            }
            Close();
        }
    }
}
