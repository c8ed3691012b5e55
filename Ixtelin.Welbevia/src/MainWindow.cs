/*
 * Handles a UI-language change by reading the new language on a separate thread, then applying it
 * on the dispatcher at background priority. The dispatcher work updates language resources, the
 * product name, listeners and device feedback entries. The optional-module lists on the shared
 * ApplicationSetting instance are refreshed by a task that starts right after the UI work is
 * queued, without waiting for it.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Ixtelin.Welbevia.Common;
using System.Threading;
using Ixtelin.ActionService;
using Ixtelin.AccountManager;
using Contract.Common;

namespace Ixtelin.Welbevia
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private void ObjAccManagerClient_UILanguageChanged(object sender, UILanguageChangedEventArgs e)
        {
            // GetUILanguage runs on a new thread, so this handler returns without waiting for it;
            // UI changes go back through Dispatcher.
            Thread newThread = new Thread(new ThreadStart(() =>
            {
                // objLan is captured by the dispatcher lambda below.
                LanguageInfo objLan = objAccManagerClient.GetUILanguage();

                // Call language Invoke.Async
                Dispatcher.InvokeAsync(() =>
                {
                    // Call set language
                    SetLanguage(objLan.Language.ToString());
                    // CurrentCulture is read only after SetLanguage has run.
                    SetLanguageDictionaryGlobal(ApplicationSetting.GetApplicationSettingInstance().CurrentCulture);
                    // Refresh product name
                    this.txtProductName.Text = Application.Current.TryFindResource(
                                               ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Product_ID + "_" +
                                               ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Edition_ID)?.ToString();

                    // Raised after the language, dictionary and product-name updates, so handlers
                    // run once those calls have completed.
                    UtilityFunctions.RaiseLanguageChangedEvent();
                    // reload Product Image & Title
                    BrisaRiaClientUI.Instance().SetDeviceBasedOnCulture();

                    foreach (Contract.Common.Device dev in ApplicationSetting._instance.PlugedDevices)
                    {
                        // Each plugged device is removed and then added again, after the
                        // culture-based device refresh above.
                        BrisaRiaClientUI.Instance().RemoveDeviceFromFeedback(dev);
                        BrisaRiaClientUI.Instance().AddDeviceToFeedback(dev);
                    }

                }, DispatcherPriority.Background);

                // Query Language pack after all language changed
                System.Threading.Tasks.Task.Run( () =>
                {
                    // Updates related to Language get updates from here

                    // get Languages that are available
                    ApplicationSetting.GetApplicationSettingInstance().OptionalAvailableModules = UpdateClientUI.Instance().GetAvailableOptionalModules();
                    // get Languages that is installed.
                    ApplicationSetting.GetApplicationSettingInstance().OptionalInstalledModules = UpdateClientUI.Instance().GetInstalledOptionalModules();
                });
  
            }));
            // Start thread and changed language
            newThread.Start();
        }
    }
}
